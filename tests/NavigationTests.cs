// Screens behind the loading fade, the back key, the dialog queue and the Stats screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class NavigationTests
{
	// A data folder whose PlayerPrefs hold this player data.
	static string Saved(PlayerData pd) { return HostRun.Prefs("PLAYERDATA", JsonConvert.SerializeObject(pd)); }

	/// <summary>
	/// Returns the word after "screen " in a look, or an empty string when the look has none.
	/// </summary>
	static string ScreenOf(string look) { return Regex.Match(look, @"screen (\w+)").Groups[1].Value; }

	/// <summary>
	/// 5400 s is 1.50 hours and 12345 cents are 123.45 earned, so the pay rate is 123.45 / 1.5 =
	/// 82.30 an hour. 2599 cents show as 25.99 and highest order 3 as 3X. The name comes from the
	/// --player option.
	/// </summary>
	[Fact]
	public void StatsShowsTheSavedPlayerDataAndTheSignedInName()
	{
		string dir = Saved(new PlayerData { playerRank = 4, totalCentsEarned = 12345, playSeconds = 5400, totalBurgers = 7, bestBurgerCents = 2599, highestOrder = 3 });
		string look = HostRun.LastLook(HostRun.Run("wait 3; tap AppNavigation.PushScene Stats; wait 1; look", "--data", dir, "--player", "Cook7"));
		Assert.Contains("screen Stats", look);
		foreach (string s in new[] { "PlayerName  \"Cook7\"", "Level/Value  \"4\"", "Wages/Value  \"123.45\"", "WorkTime/Value  \"1.50 hours\"",
			"PayRate/Value  \"82.30 / hour\"", "Burgers/Value  \"7\"", "BestBurger/Value  \"25.99\"", "HighestOrder/Value  \"3X\"" })
			Assert.Contains(s, look);
	}

	/// <summary>
	/// The two backs come with no wait between them, yet only one pop takes effect, so Customize is
	/// shown; one more back then reaches the menu.
	/// </summary>
	[Fact]
	public void BackTwiceQuicklyOnAWardrobeEndsOnCustomizeAndOneMoreReachesTheMenu()
	{
		string[] looks = HostRun.Looks(HostRun.Run("wait 3; tap AppNavigation.PushScene Customize; wait 1; tap CustomizeScreen.CustomizePlayer; wait 1; "
			+ "back; back; wait 2; look; back; wait 2; look", "--data", HostRun.NewDir()));
		Assert.Equal(new[] { "Customize", "MainMenu" }, looks.Select(ScreenOf));
	}

	/// <summary>
	/// With no play seconds the rate still shows as 0.00.
	/// </summary>
	[Fact]
	public void ANewPlayersPayRateIsZero()
	{
		Assert.Contains("PayRate/Value  \"0.00 / hour\"", HostRun.LastLook(HostRun.Run("wait 3; tap AppNavigation.PushScene Stats; wait 1; look", "--data", HostRun.NewDir())));
	}

	[Fact]
	public void MenuButtonsOpenScreensAndBackReturnsUntilTheMenuQuits()
	{
		// The Options look taken at once still shows the menu under the loading cover. The switch
		// to male replaces the female wardrobe, so one back from it reaches Customize and PopScene
		// then the menu. Play's back button returns to the menu, and a back on the menu quits.
		string output = HostRun.Run("wait 3; tap AppNavigation.PushScene Options; look; wait 1; look; back; wait 1; look; "
			+ "tap AppNavigation.PushScene Customize; wait 1; tap CustomizeScreen.CustomizePlayer; wait 1; tap CustomizeFemaleController.SwitchToMale; wait 1; look; "
			+ "back; wait 1; look; tap AppNavigation.PopScene; wait 1; look; "
			+ "tap AppNavigation.PushScene Play; wait 1; look; tap PlayController.BackButton; wait 1; look; back; look", "--data", HostRun.NewDir());
		string[] looks = HostRun.Looks(output);
		Assert.Equal(new[] { "MainMenu", "Options", "MainMenu", "CustomizeMale", "Customize", "MainMenu", "Play", "MainMenu" }, looks.Take(8).Select(ScreenOf));
		Assert.Contains("Loading(Clone)/Cover", looks[0]);	// the fade covers the menu until Options is loaded
		Assert.DoesNotContain(looks, l => l != looks[0] && l.Contains("Loading(Clone)"));
		Assert.Contains("[quit]", output);
		Assert.Equal(8, looks.Length);	// the host ended at the quit, before the last look
	}

	[Fact]
	public void APlayerTapsOnlyTheShownButtonsByName()
	{
		// Taps by object name reach only buttons that are shown and not covered. A refused tap
		// prints an error and the script goes on.
		string output = HostRun.Run("wait 3; look; tap PlayButton; tap StatsButton; wait 1; look; tap ZapButton; tap PlayButton; look; "
			+ "tap PauseButton; tap PauseButton; tap LeftButton; wait 2; look", "--data", HostRun.NewDir());
		string[] looks = HostRun.Looks(output);
		Assert.Contains("Canvas/PlayButton  image -  [tap]", looks[0]);
		Assert.Contains("error: no button StatsButton can be tapped", output);	// the fade covers the menu
		Assert.Equal("Play", ScreenOf(looks[1]));
		Assert.Contains("error: no button ZapButton can be tapped", output);	// the fail panel is hidden
		Assert.Contains("Canvas/PauseButton  image -  [tap]", looks[2]);	// the order started
		Assert.Contains("error: no button PauseButton can be tapped", output);	// under the pause dialog
		Assert.Equal("MainMenu", ScreenOf(looks[3]));	// Quit
	}

	[Fact]
	public async System.Threading.Tasks.Task TwoGiftsFromTheSyncServerShowOneAfterTheOther()
	{
		// The value Start returns is used as the port of the local server's URL.
		var server = new SyncServer();
		string url = "http://127.0.0.1:" + server.Start(0) + "/";
		try {
			using var http = new HttpClient();
			// Registers a player id and queues two gifts for it, 5 of item z and 20 of item c. The
			// game then starts with that id saved as registered.
			string id = await http.GetStringAsync(url + "register");
			await http.GetStringAsync(url + "send?id=" + id + "&item=z:5&from=1");
			await http.GetStringAsync(url + "send?id=" + id + "&item=c:20&from=1");
			string dir = Saved(new PlayerData { playerID = id, playerRegistered = true });
			string[] looks = HostRun.Looks(HostRun.Run("wait 3; look; tap DialogController.RightButtonTapped; wait 1; look; tap DialogController.LeftButtonTapped; wait 1; look",
				"--data", dir, "--sync", url));
			// The gifts show one dialog at a time: the first look has only the Zaps gift, the
			// second only the money after the first is closed, and the third none, with both
			// amounts added.
			Assert.Single(Regex.Matches(looks[0], "DIALOG"));
			Assert.Contains("DIALOG title \"\" body \"VelreBex sent you 5 Zaps\" buttons: left \"OK\", right \"OK\"", looks[0]);
			Assert.Single(Regex.Matches(looks[1], "DIALOG"));
			Assert.Contains("DIALOG title \"\" body \"VelreBex sent you 20  money\" buttons: left \"OK\", right \"OK\"", looks[1]);
			Assert.DoesNotContain("DIALOG", looks[2]);
			Assert.Contains("Zaps  \"8\"", looks[2]);
			Assert.Contains("Bux  \"520.00\"", looks[2]);
		}
		finally {
			// Stopped in finally, so the server ends even when an assert fails.
			server.Stop();
		}
	}

	[Fact]
	public void PauseDialogReportsTheTappedButton()
	{
		// Play is started with ToPlayState before back is sent. The last look checks that quitting
		// from the dialog leaves neither the Play screen nor the dialog.
		string[] looks = HostRun.Looks(HostRun.Run("wait 3; tap AppNavigation.PushScene Play; wait 1; tap PlayController.ToPlayState; wait 1; back; look; "
			+ "tap DialogController.RightButtonTapped; wait 1; look; back; look; tap DialogController.LeftButtonTapped; wait 2; look", "--data", HostRun.NewDir()));
		Assert.Contains("DIALOG title \"\" body \"Paused\" buttons: left \"Quit\", right \"Play\"", looks[0]);
		Assert.Equal("Play", ScreenOf(looks[1]));	// 1: play on
		Assert.DoesNotContain("DIALOG", looks[1]);
		Assert.Contains("body \"Paused\"", looks[2]);	// pausing again works only from play
		Assert.Equal("MainMenu", ScreenOf(looks[3]));	// 0: quit to the menu, no dialog carried over
		Assert.DoesNotContain("DIALOG", looks[3]);
	}

	[Fact]
	public void VideoRequestIsCoveredUntilItsResult()
	{
		// HandleFreeButton puts the loading cover up at once. Three seconds later the video result
		// has taken it down, and back at the menu the reward shows as 550.00.
		string[] looks = HostRun.Looks(HostRun.Run("wait 3; tap AppNavigation.PushScene Customize; wait 1; tap CustomizeScreen.CustomizePlayer; wait 1; "
			+ "tap CustomizeFemaleController.HandleFreeButton; look; wait 3; look; back; wait 1; back; wait 1; look", "--data", HostRun.NewDir()));
		Assert.Contains("Loading(Clone)/Cover", looks[0]);
		Assert.DoesNotContain("Loading(Clone)", looks[1]);
		Assert.Contains("Bux  \"550.00\"", looks[2]);
	}

	// ---- rules, in-process ----

	static List<string> built;

	// A clean engine with the host's prefabs; scene loads are only recorded. NavController's stack and queue
	// are static, so what earlier tests left there is cleared.
	static void Fresh()
	{
		EngineHost.Reset();
		EngineHost.DataPath = HostRun.NewDir();
		Scenes.Register();
		built = new List<string>();
		EngineHost.SceneBuilder = built.Add;
		// Reading appInstance makes sure the app object exists before any navigation.
		_ = AppController.appInstance;
		// The static collections are found by field name and cleared through their Clear method,
		// so renaming scenes or dialogs in NavController breaks this step.
		foreach (string f in new[] { "scenes", "dialogs" }) {
			object o = typeof(NavController).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			o.GetType().GetMethod("Clear").Invoke(o, null);
		}
	}

	static List<T> Live<T>() where T : Component
	{
		// Only components on root objects are found; children are not searched.
		return EngineHost.RootObjects().Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
	}

	/// <summary>
	/// Fails unless exactly one root dialog is live.
	/// </summary>
	static DialogController Shown() { return Assert.Single(Live<DialogController>()); }

	/// <summary>
	/// Pushing onto an empty stack only records the root, and popping the root does nothing, so no
	/// cover appears and nothing is built. The next push shows the cover within 3 frames but builds
	/// nothing yet; the screen is built once the fade is in, and the cover is gone 10 frames later.
	/// loadScene replaces the top screen, so the two pops return to Customize and then MainMenu.
	/// </summary>
	[Fact]
	public void TheRootIsOnlyRecordedAndScreensLoadOnceTheFadeIsIn()
	{
		Fresh();
		NavController.PushScene("MainMenu");
		NavController.PopScene();	// nothing below the root
		EngineHost.Frames(10);
		Assert.Empty(built);
		Assert.Empty(Live<LoadingController>());
		NavController.PushScene("Customize");
		EngineHost.Frames(3);
		Assert.Single(Live<LoadingController>());
		Assert.Empty(built);
		EngineHost.Frames(10);
		Assert.Empty(Live<LoadingController>());
		NavController.PushScene("CustomizeFemale");
		EngineHost.Frames(10);
		NavController.loadScene("CustomizeMale");
		EngineHost.Frames(10);
		NavController.PopScene();
		EngineHost.Frames(10);
		NavController.PopScene();
		EngineHost.Frames(10);
		Assert.Equal(new[] { "Customize", "CustomizeFemale", "CustomizeMale", "Customize", "MainMenu" }, built);
	}

	static void AssertButtons(DialogController d, float leftX0, float rightX0)
	{
		// A negative x0 means the button is expected hidden; otherwise it must be shown with its
		// left anchor at x0.
		Assert.Equal(leftX0 >= 0, d.leftButtonObj.activeSelf);
		Assert.Equal(rightX0 >= 0, d.rightButtonObj.activeSelf);
		if (leftX0 >= 0) Assert.Equal(leftX0, ((RectTransform)d.leftButtonObj.transform).anchorMin.x, 3);
		if (rightX0 >= 0) Assert.Equal(rightX0, ((RectTransform)d.rightButtonObj.transform).anchorMin.x, 3);
	}

	/// <summary>
	/// Four dialogs are queued before any shows, and each one appears only after the one before it
	/// is closed and 20 frames pass. Two buttons sit at 0.05 and 0.55, and a single button at 0.3.
	/// The picture shows only when a sprite path is given, loaded as its last name plus .png.bytes.
	/// The callback gets 1 for the right button and 0 for the left; D has no buttons and no
	/// callback, so only three picks are made.
	/// </summary>
	[Fact]
	public void DialogsShowInOrderOneAtATimeWithTheirButtonLayout()
	{
		Fresh();
		var picked = new List<string>();
		NavController.ShowDialog("A", "both", "No", "Yes", i => picked.Add("A" + i));
		NavController.ShowDialog("B", "right only", "", "Go", i => picked.Add("B" + i));
		NavController.ShowDialog("C", "left only", "Back", "", i => picked.Add("C" + i), "female/fe-hat-redvisor");
		NavController.ShowDialog("D", "none", "", "", null);
		EngineHost.Frames(2);
		DialogController d = Shown();
		Assert.Equal(("A", "both", "No", "Yes"), (d.titleLabel.text, d.bodyLabel.text, d.leftButtonLabel.text, d.rightButtonLabel.text));
		AssertButtons(d, 0.05f, 0.55f);
		Assert.False(d.sprite.gameObject.activeSelf);
		d.RightButtonTapped();
		EngineHost.Frames(20);
		d = Shown();
		Assert.Equal("B", d.titleLabel.text);
		AssertButtons(d, -1, 0.3f);	// the one button is centred
		d.RightButtonTapped();
		EngineHost.Frames(20);
		d = Shown();
		Assert.Equal("C", d.titleLabel.text);
		AssertButtons(d, 0.3f, -1);
		Assert.True(d.sprite.gameObject.activeSelf);
		Assert.Equal("fe-hat-redvisor.png.bytes", d.sprite.overrideSprite.name);
		d.LeftButtonTapped();
		EngineHost.Frames(20);
		d = Shown();
		Assert.Equal("D", d.titleLabel.text);
		AssertButtons(d, -1, -1);
		Assert.Equal(new[] { "A1", "B1", "C0" }, picked);
	}

	[Fact]
	public void DequeueingTwiceOnTheQuitPathNeitherLosesNorRepeatsADialog()
	{
		Fresh();
		var picked = new List<string>();
		// P's callback dequeues as well, so the queue is dequeued twice at once. Q and R must
		// still each show exactly once, in order, and the queue must end empty.
		NavController.ShowDialog("P", "Paused", "Quit", "Play", i => { picked.Add("P" + i); NavController.DequeueDialog(); });
		NavController.ShowDialog("Q", "", "", "OK", i => picked.Add("Q" + i));
		NavController.ShowDialog("R", "", "", "OK", i => picked.Add("R" + i));
		EngineHost.Frames(2);
		foreach (string title in new[] { "P", "Q", "R" }) {
			DialogController d = Shown();
			Assert.Equal(title, d.titleLabel.text);
			if (title == "P") d.LeftButtonTapped(); else d.RightButtonTapped();
			EngineHost.Frames(20);
		}
		Assert.Empty(Live<DialogController>());
		Assert.Equal(new[] { "P0", "Q1", "R1" }, picked);
	}

	[Fact]
	public void ADialogLeftOpenOnAScreenDoesNotBlockTheNextScreensDialogs()
	{
		Fresh();
		NavController.ShowDialog("old", "", "", "OK", null);
		EngineHost.Frames(2);
		// Loads a screen directly, without NavController, while the old dialog is still open; the
		// load takes effect at the end of the frame.
		Application.LoadLevel("Stats");
		EngineHost.Frames(1);
		NavController.ShowDialog("new", "", "", "OK", null);
		EngineHost.Frames(2);
		// The new screen's dialog shows even though the old one was never closed.
		Assert.Equal("new", Shown().titleLabel.text);
	}

	[Fact]
	public void LoadingCoverStaysUntilTheVideoErrorDialog()
	{
		Fresh();
		// Two requests still give a single cover.
		NavController.showLoading();
		NavController.showLoading();
		EngineHost.Frames(20);
		Assert.Single(Live<LoadingController>());
		Assert.Empty(built);	// a cover without a screen to load loads nothing
		// A failed video response takes the cover down and shows the video error dialog with one
		// centred button.
		AppController.appInstance.OnSPBrandEngageResponseReceived(false);
		EngineHost.Frames(2);
		Assert.Empty(Live<LoadingController>());
		DialogController d = Shown();
		Assert.Equal(Language.Get("TXT_VIDEOERROR"), d.bodyLabel.text);
		AssertButtons(d, -1, 0.3f);
	}
}
