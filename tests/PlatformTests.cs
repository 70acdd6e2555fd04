// Google Play, Game Center, billing, rewarded video, analytics, Facebook.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// Leaderboard id that receives the sky height.
	/// </summary>
	const string Board = "CggI3OHMolEQAhAR";

	/// <summary>
	/// Every run gets its own data directory; extra flags such as --services and --player follow
	/// it.
	/// </summary>
	static string Run(string cmds, string dir, params string[] args) { return HostRun.Run(cmds, new[] { "--data", dir }.Concat(args).ToArray()); }

	// Play: the saved progress (beef, top bun) fails the order.
	const string FailOrder = "wait 4; tap AppNavigation.PushScene Play; wait 2; tap PlayController.ToPlayState; wait 5; ";

	[Fact]
	public void FriendSeesTheOtherFriendsSkyHeightOnTheFreePlayOrder()
	{
		// Both players share one services folder, so Bob's run sees the scores Alice posted.
		string services = HostRun.NewDir();
		// Saved progress: a free-play order, beef, cheese, top bun.
		string a = Run("wait 4; tap AppNavigation.PushScene Play; wait 2; tap PlayController.ToPlayState; wait 6; look",
			HostRun.Prefs("orderProgress", "-1:5:3,4,2"), "--services", services, "--player", "Alice");
		Assert.Contains("ORDER COMPLETE", HostRun.LastLook(a));
		// The posted height is read back out of Alice's log so that Bob's run can be checked
		// against it.
		string height = Regex.Match(a, @"\[google play\] score " + Board + @" (\d+)").Groups[1].Value;
		Assert.NotEqual("", height);
		Assert.Contains("[google play] score CggI3OHMolEQAhAO 1", a);	// burgers served
		Assert.Contains("[google play] achievement CggI3OHMolEQAhAD", a);	// speed stacker
		// Bob goes to Play and comes back, so the menu is shown twice.
		string b = Run("wait 4; tap AppNavigation.PushScene Play; wait 2; look; back; wait 4",
			HostRun.Prefs("PLAYERDATA", "{\"burgerSize\":5}"), "--services", services, "--player", "Bob");
		// Only the text before the first tap is searched, which proves the friend scores were
		// loaded before Bob touched anything.
		Assert.Contains("Score: Alice, " + height, b.Split("> tap")[0]);	// loaded when the menu intro ended
		Assert.Contains("Canvas/Scores/SkyScore(Clone)/Name  \"Alice\"", HostRun.LastLook(b));
		// Two menu visits mean two intro animations, but sign-in runs only once.
		Assert.Equal(2, Regex.Matches(b, "Character Animation Completed!").Count);
		Assert.Single(Regex.Matches(b, @"\[google play\] signing in"));
		Assert.Contains("[video] started", b);
		Assert.Contains("[flurry] session YOUR_ANDROID_FLURRY_API_KEY", b);
	}

	[Fact]
	public void SecondDeviceTakesTheCloudCopyOnlyWhenTheFirstPlayedLonger()
	{
		// Each run as Alice shares the services folder; d1 stores 600 seconds of play and 77,700
		// cents.
		string services = HostRun.NewDir();
		string d1 = Run("wait 4; tap AppNavigation.PushScene Options; wait 2; tap OptionsController.ControlsPressed; wait 1; tap OptionsController.GameCenterPressed",
			HostRun.Prefs("PLAYERDATA", "{\"playSeconds\":600,\"playerCents\":77700}"), "--services", services, "--player", "Alice");
		// Pressing Controls saves, and the save also writes the cloud snapshot with 600 seconds of
		// play.
		Assert.Contains("[google play] save snapshot SkyBurger (cover 640x1136, played 600)", d1);
		Assert.Contains("[google play] leaderboards UI", d1);
		// A new device starts at the default 500.00; on resume it takes the cloud copy, since 600
		// seconds beats its own 0.
		string d2 = Run("wait 4; look; resume; wait 2; look", HostRun.NewDir(), "--services", services, "--player", "Alice");
		string[] looks = HostRun.Looks(d2);
		Assert.Contains("Bux  \"500.00\"", looks[0]);
		Assert.Contains("Bux  \"777.00\"", looks[1]);
		Assert.Contains("Truck UpdateLook...", d2.Split("> resume")[1]);	// OnCloudDataChange refreshed the menu
		// With 900 local seconds the 600-second snapshot still loads, but it is not taken: the
		// money stays 500.00 and the menu is not refreshed.
		string d3 = Run("wait 4; resume; wait 2; look", HostRun.Prefs("PLAYERDATA", "{\"playSeconds\":900}"), "--services", services, "--player", "Alice");
		Assert.Contains("Snapshot loaded", d3);
		Assert.Contains("Bux  \"500.00\"", HostRun.LastLook(d3));
		Assert.DoesNotContain("UpdateLook", d3.Split("> resume")[1]);
	}

	[Fact]
	public void ACloudCopyTakenIsStillThereAfterARestart()
	{
		string services = HostRun.NewDir(), dir = HostRun.NewDir();
		Run("wait 4; tap AppNavigation.PushScene Options; wait 2; tap OptionsController.ControlsPressed",
			HostRun.Prefs("PLAYERDATA", "{\"playSeconds\":600,\"playerCents\":77700}"), "--services", services, "--player", "Alice");
		// The taken copy is written to local data, so a later run without --services still shows
		// 777.00.
		Run("wait 4; resume; wait 2", dir, "--services", services, "--player", "Alice");
		Assert.Contains("Bux  \"777.00\"", HostRun.LastLook(Run("wait 4; look", dir)));
		AppController.triggleCloudDataChange();	// with no view listening it does nothing
	}

	[Fact]
	public void BuyZapsShowsThePricesAndAPurchaseCreditsNothing()
	{
		// Zaps start at 0, and the saved order progress makes the order fail, which opens the zap
		// offer.
		string dir = HostRun.Prefs("PLAYERDATA", "{\"playerZaps\":0}", "orderProgress", "0:1:3,2");
		string output = Run(FailOrder + "tap PlayController.BunZapperTapped; wait 1; look; tap BuyZapsView.Zaps1Tapped; wait 1", dir);
		string look = HostRun.LastLook(output);
		foreach (string s in new[] { "Zaps0/Name  \"10\"", "Zaps0/Price  \"$0.99\"", "Zaps1/Name  \"50\"", "Zaps1/Price  \"$3.99\"", "Zaps2/Name  \"200\"", "Zaps2/Price  \"$9.99\"" })
			Assert.Contains("Canvas/BuyZaps/" + s, look);
		Assert.Contains("[flurry] BUYZAP_TAP prod=zaps1", output);
		// The store answers the purchase, but it is not consumed and no zaps are added to the
		// save.
		Assert.Contains("Purchased Response: 1", output);
		Assert.DoesNotContain("consume", output);
		Assert.Equal(0, HostRun.Saved(dir).playerZaps);
	}

	[Fact]
	public void FreeZapAndVideoRestartPlayTheVideoThenReward()
	{
		string dir = HostRun.Prefs("PLAYERDATA", "{\"playerZaps\":0}", "orderProgress", "0:1:3,2");
		// FreeZap and VideoRestart each play a video, during which the loading cover is shown;
		// after 3 waits the cover is gone and play goes on.
		string output = Run(FailOrder + "tap PlayController.BunZapperTapped; wait 1; tap BuyZapsView.FreeZapTapped; look; wait 3; "
			+ "tap PlayController.BackButton; tap PlayController.VideoRestartTapped; look; wait 3; look", dir);
		string[] looks = HostRun.Looks(output);
		Assert.Contains("Loading(Clone)/Cover", looks[0]);
		Assert.Contains("Loading(Clone)/Cover", looks[1]);
		Assert.DoesNotContain("Loading(Clone)", looks[2]);
		Assert.DoesNotContain("OrderFail/", looks[2]);	// zapped: the order goes on
		Assert.Contains("Canvas/TopHud", looks[2]);
		// One completion per video: the free zap grants one, and the video restart spends none.
		Assert.Equal(2, Regex.Matches(output, "Video Offer completed!").Count);
		Assert.Equal(1, HostRun.Saved(dir).playerZaps);	// the free zap; the video restart spends none
	}

	[Fact]
	public void AFreeZapIsSavedWhenGranted()
	{
		// The default player has 3 zaps, so one granted video zap saves 4.
		HostRun.App();
		new GameObject("zaps").AddComponent<BuyZapsView>().OnFreeZapVideoCompleted();
		Assert.Equal(4, HostRun.Saved(EngineHost.DataPath).playerZaps);
	}

	[Fact]
	public void FreeCashAddsFiftyAfterTheVideo()
	{
		string dir = HostRun.NewDir();
		string output = Run("wait 4; tap AppNavigation.PushScene Customize; wait 2; tap CustomizeScreen.CustomizePlayer; wait 2; "
			+ "tap CustomizeFemaleController.HandleFreeButton; look; wait 3", dir);
		Assert.Contains("Loading(Clone)/Cover", HostRun.LastLook(output));
		Assert.Contains("[flurry] FREE_CASH location=CustomizeFemale", output);
		// A fresh save has 50,000 cents; the video adds 5,000, which is fifty in whole money.
		Assert.Equal(55000, HostRun.Saved(dir).playerCents);
	}

	[Fact]
	public void FacebookConnectAndDisconnectFlipTheButtons()
	{
		string output = Run("wait 4; look; tap MainMenuController.AuthenticateFB; wait 1; look; tap AppNavigation.PushScene Options; wait 2; look; "
			+ "tap OptionsController.AuthenticateFB; wait 1; look; back; wait 2; look", HostRun.NewDir());
		string[] looks = HostRun.Looks(output), label = looks.Select(l => Regex.Match(l, "FacebookButton/Label  \"(\\w+)").Groups[1].Value).ToArray();
		// The main-menu button disappears once connected (empty label); Options shows Disconnect,
		// then Connect after a second tap, and Connect again on the menu.
		Assert.Equal(new[] { "Connect", "", "Disconnect", "Connect", "Connect" }, label);
		Assert.DoesNotContain("FacebookButton", looks[1]);
		Assert.Contains("screen MainMenu", looks[4]);
	}

	[Fact]
	public void EveryFacebookLoginLogsFBLogin()
	{
		Assert.Contains("[flurry] FB_LOGIN", Run("wait 4; tap MainMenuController.AuthenticateFB; wait 1", HostRun.NewDir()));
	}

	[Fact]
	public void LegacyScoresGrantTheirCashOnce()
	{
		// The best legacy score, 3456.6, comes out as 34,570 cents; with the 50,000 start that
		// shows 845.70.
		string dir = HostRun.Prefs("playerInfos", "Ann::x::120.4||Bo::y::3456.6||");
		string first = HostRun.LastLook(Run("wait 4; look", dir));
		Assert.Contains("DIALOG title \"\" body \"Welcome back!", first);
		Assert.Contains("Bux  \"845.70\"", first);
		string second = HostRun.LastLook(Run("wait 4; look", dir));
		// The second launch shows no dialog and the same money, so the grant happened once.
		Assert.DoesNotContain("DIALOG", second);
		Assert.Contains("Bux  \"845.70\"", second);
	}

	// ---- in-process rules

	const string T = "SkyBurger";

	/// <summary>
	/// Builds a snapshot with the given title, JSON text and modified time, with empty bytes.
	/// </summary>
	static GP_Snapshot Snap(string title, string data, long modified)
	{
		GP_Snapshot s = new GP_Snapshot { stringData = data, bytes = new byte[0] };
		s.meta.Title = title;
		s.meta.LastModifiedTimestamp = modified;
		return s;
	}

	/// <summary>
	/// Lets 20 frames pass, then returns the body text of the one dialog present; Single fails if
	/// there are none or several.
	/// </summary>
	static string DialogBody()
	{
		EngineHost.Frames(20);
		return EngineHost.RootObjects().Select(g => g.GetComponent<DialogController>()).Single(d => d != null).bodyLabel.text;
	}

	[Fact]
	public void GameCenterSignInLoadsTheFriendsHeights()
	{
		AppController app = HostRun.App();
		Directory.CreateDirectory(PlatformStandIns.Folder);
		// A friend height of 28 is seeded on the shared leaderboard for sign-in to fetch.
		File.WriteAllText(Path.Combine(PlatformStandIns.Folder, "leaderboards.json"), "{\"" + Board + "\":{\"Alice\":28}}");
		// skyBoard is cleared first, so a value can only have come from this sign-in.
		app.skyBoard = null;
		app.AuthenticateGameCenter();
		EngineHost.Frames(3);
		Assert.Equal(28, app.skyBoard["Alice"]);
	}

	[Fact]
	public void CloudCopyIsTakenOnlyWithMorePlayTimeAndItsOwnTitle()
	{
		AppController app = HostRun.App();
		PersistentBehavior pb = new GameObject("pb").AddComponent<PersistentBehavior>();
		int changes = 0;
		AppController.CloudDataChangedHandler h = () => changes++;
		AppController.OnCloudDataChange += h;
		try {
			// Local play time is 100 each time. Seconds 99 and 100 are refused (the copy must play
			// longer), as are another title and a failed load; only 101 is taken.
			foreach (var (title, secs, ok, taken) in new[] { (T, 99L, true, false), (T, 100L, true, false), ("Other", 500L, true, false), (T, 500L, false, false), (T, 101L, true, true) }) {
				app.playerData = new PlayerData { playSeconds = 100 };
				string json = JsonConvert.SerializeObject(new PlayerData { playSeconds = secs, playerCents = 7 });
				pb.SendMessage("ActionGameSaveLoaded", new GP_SpanshotLoadResult { isSuccess = ok, Snapshot = Snap(title, json, 1) });
				// A refused copy leaves the new PlayerData with its default 50,000 cents, while a
				// taken one brings 7.
				Assert.Equal(taken ? 7 : 50000, app.playerData.playerCents);
			}
			// The change event fires only for the one copy taken.
			Assert.Equal(1, changes);
		}
		finally {
			AppController.OnCloudDataChange -= h;
		}
	}

	/// <summary>
	/// The copy with the later modified time is written; on a tie the server copy is kept.
	/// </summary>
	[Theory]
	[InlineData(5, 9, "mine")]
	[InlineData(9, 5, "server")]
	[InlineData(5, 5, "server")]
	public void ConflictKeepsTheNewerCopy(long server, long mine, string kept)
	{
		HostRun.App();
		new GameObject("pb").AddComponent<PersistentBehavior>().SendMessage("ActionConflict",
			new GP_SnapshotConflict { Snapshot = Snap(T, "server", server), ConflictingSnapshot = Snap(T, "mine", mine) });
		string file = File.ReadAllText(Path.Combine(PlatformStandIns.Folder, "snapshots", PlatformStandIns.PlayerName, T + ".json"));
		Assert.Contains("\"data\":\"" + kept + "\"", file);
	}

	[Fact]
	public void OnlyACompletedPurchaseIsConsumedAndCreditsItsZaps()
	{
		AppController app = HostRun.App();
		AndroidInAppPurchaseManager store = AndroidInAppPurchaseManager.Instance;
		// Consuming a purchase that never completed leaves the default 3 zaps.
		store.Purchase("com.cymetor.skyburger.zaps2");
		store.consume("com.cymetor.skyburger.zaps2");
		EngineHost.Frames(3);
		Assert.Equal(3, app.playerData.playerZaps);
		// Each completed pack adds 10, 50 or 200, giving 13, 63 and 263, and every total is
		// written to PLAYERDATA at once.
		foreach (var (n, total) in new[] { (0, 13), (1, 63), (2, 263) }) {
			store.CompleteTestPurchase("com.cymetor.skyburger.zaps" + n);
			EngineHost.Frames(3);
			Assert.Equal(total, app.playerData.playerZaps);
			Assert.Contains("\"playerZaps\":" + total + ",", PlayerPrefs.GetString("PLAYERDATA"));
		}
	}

	/// <summary>
	/// A malformed entry grants nothing, and 5,000,000 is capped at 10,000,000 cents.
	/// </summary>
	[Theory]
	[InlineData("Ann::x::120.4||Bo::y::3456.6||", 34570)]
	[InlineData("Ann::x::5000000||", 10000000)]
	[InlineData("Ann::120||::||Bo", 0)]
	[InlineData("", 0)]
	public void LegacyGrantGivesTheBestScoreTimesTenCappedOnce(string infos, long cents)
	{
		AppController app = HostRun.App();
		PlayerPrefs.SetString("playerInfos", infos);
		// Calling it twice must not grant twice.
		app.grantOldCashIfNeeded();
		app.grantOldCashIfNeeded();
		Assert.Equal(50000 + cents, app.playerData.playerCents);
		// Any non-empty legacy string marks the player as upgraded, even when it grants nothing.
		Assert.Equal(infos != "", app.playerData.SBUpgraded);
		if (cents > 0) Assert.Equal(Language.Get("TXT_OLDMONEY"), DialogBody());
	}

	/// <summary>
	/// Opens HandleLoginResult to the test, so that results can be fed straight into the login
	/// callback.
	/// </summary>
	class FBProbe : NBFB { public void Answer(IResult r) { HandleLoginResult(r); } }
	class Res : IResult { public string Error { get; set; } public bool Cancelled { get; set; } public string RawResult { get; set; } }

	[Fact]
	public void LoginResultReportsSuccessOnlyForARawResultWithoutErrorOrCancel()
	{
		HostRun.App();
		FBProbe fb = new GameObject("fb").AddComponent<FBProbe>();
		NBFB.instance = fb;
		List<bool> got = new List<bool>();
		// Null, an error, a cancel and a missing raw result all report failure; only a bare raw
		// result succeeds.
		foreach (IResult r in new IResult[] { null, new Res { Error = "x", RawResult = "{}" }, new Res { Cancelled = true, RawResult = "{}" }, new Res(), new Res { RawResult = "{}" } }) {
			NBFB.Login(got.Add);
			fb.Answer(r);
		}
		Assert.Equal(new[] { false, false, false, false, true }, got);
	}

	[Fact]
	public void NoVideoOfferOrAVideoErrorShowsTheVideoError()
	{
		AppController app = HostRun.App();
		app.OnSPBrandEngageResponseReceived(false);
		app.OnSPBrandEngageErrorReceived("network");
		Assert.Equal(Language.Get("TXT_VIDEOERROR"), DialogBody());
		// After the first dialog is closed, the second call's dialog shows the same error text.
		EngineHost.RootObjects().Select(g => g.GetComponent<DialogController>()).Single(d => d != null).RightButtonTapped();
		Assert.Equal(Language.Get("TXT_VIDEOERROR"), DialogBody());
	}
}
