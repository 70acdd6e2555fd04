// NBSync, NBSyncItems and the sync server stand-in: the F-CODE, the Facebook id, gifts.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SyncTests
{
	/// <summary>
	/// One client shared by all tests, used to register players and send items straight to the
	/// server.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	static string Url(int port) { return "http://127.0.0.1:" + port + "/"; }

	/// <summary>
	/// Runs the host on a data folder, passing the sync server's address.
	/// </summary>
	static string Run(string cmds, string dir, int port) { return HostRun.Run(cmds, "--data", dir, "--sync", Url(port)); }

	/// <summary>
	/// Waits long enough for the startup sync, then opens Options.
	/// </summary>
	const string Options = "wait 4; tap AppNavigation.PushScene Options; wait 2; look";

	[Fact]
	public void FreshPlayerRegistersOnceAndOptionsShowsTheFCode()
	{
		SyncServer server = new SyncServer();
		// Start(0) returns the port the server listens on.
		int port = server.Start(0);
		try {
			string dir = HostRun.NewDir();
			string first = Run(Options, dir, port);
			// The F-code is eight capital letters or digits.
			string code = Regex.Match(HostRun.LastLook(first), "Canvas/FCode/Value  \"([A-Z0-9]{8})\"").Groups[1].Value;
			Assert.Contains("NBSync registered player " + code, first);
			string second = Run(Options, dir, port);
			Assert.Contains("Canvas/FCode/Value  \"" + code + "\"", HostRun.LastLook(second));
			// The second run finds the saved id and does not register again.
			Assert.DoesNotContain("NBSync register", second);
			Assert.Equal(code, HostRun.Saved(dir).playerID);
		}
		finally {
			server.Stop();
		}
	}

	[Fact]
	public void FacebookLoginSendsNothingToTheServer()
	{
		SyncServer server = new SyncServer();
		int port = server.Start(0);
		try {
			string dir = HostRun.NewDir();
			string output = Run("wait 4; tap MainMenuController.AuthenticateFB; wait 2", dir, port);
			// No Facebook id is saved.
			Assert.Null(HostRun.Saved(dir).playerFB);
		}
		finally {
			server.Stop();
		}
	}

	[Fact]
	public void TwoGiftsArriveAsTwoDialogsOnceAndAreSaved()
	{
		SyncServer server = new SyncServer();
		int port = server.Start(0);
		try {
			string dir = HostRun.NewDir();
			// A first run registers the player and saves the id.
			Run("wait 4", dir, port);
			string id = HostRun.Saved(dir).playerID;
			foreach (string item in new[] { "z:5", "c:20" })
				Assert.Equal("OK", http.GetStringAsync(Url(port) + "send?id=" + id + "&item=" + item + "&from=1").Result);
			// Each gift shows its own dialog; the right button dismisses one and the next appears.
			string[] looks = HostRun.Looks(Run("wait 4; look; tap DialogController.RightButtonTapped; wait 1; look; tap DialogController.RightButtonTapped; wait 1; look", dir, port));
			Assert.Contains("DIALOG title \"\" body \"VelreBex sent you 5 Zaps\"", looks[0]);
			Assert.Contains("DIALOG title \"\" body \"VelreBex sent you 20  money\"", looks[1]);
			Assert.DoesNotContain("DIALOG", looks[2]);
			// Credits add up to 500.00 + 20 = 520.00 bux and 3 + 5 = 8 zaps.
			Assert.Contains("Bux  \"520.00\"", looks[2]);
			Assert.Contains("Zaps  \"8\"", looks[2]);
			Assert.Equal((8, 52000L), (HostRun.Saved(dir).playerZaps, HostRun.Saved(dir).playerCents));
			// A third run receives no item again.
			string again = HostRun.LastLook(Run("wait 4; look", dir, port));
			Assert.DoesNotContain("DIALOG", again);
			Assert.Contains("Zaps  \"8\"", again);
		}
		finally {
			server.Stop();
		}
	}

	[Fact]
	public void WithoutAServerTheMenuStillWorks()
	{
		SyncServer server = new SyncServer();
		// The port has just been freed, so the host's requests fail.
		int port = server.Start(0);
		server.Stop();
		string output = Run("wait 4; look; " + Options, HostRun.NewDir(), port);
		Assert.Contains("NBSync register failed", output);
		string[] looks = HostRun.Looks(output);
		Assert.Contains("Canvas/BottomBar/Bux  \"500.00\"", looks[0]);
		Assert.Contains("screen Options", looks[1]);
		// The F-code stays empty because no registration took place.
		Assert.Contains("Canvas/FCode/Value  \"\"", looks[1]);
	}

	// ---- in-process rules

	static List<string> Dialogs()
	{
		// Runs 20 frames, then records and dismisses the first root dialog, repeating until none
		// is found, at most 10 times.
		List<string> bodies = new List<string>();
		for (int i = 0; i < 10; i++) {
			EngineHost.Frames(20);
			DialogController d = EngineHost.RootObjects().Select(g => g.GetComponent<DialogController>()).FirstOrDefault(c => c != null);
			if (d == null) break;
			bodies.Add(d.bodyLabel.text);
			d.RightButtonTapped();
		}
		return bodies;
	}

	/// <summary>
	/// Each case starts from 3 zaps and 50000 cents. z adds zaps and c adds whole money (20 gives
	/// 2000 cents). A sender other than 1, or a string with no colon, credits nothing and shows
	/// nothing, while an unknown type credits nothing but still shows a dialog.
	/// </summary>
	[Theory]
	[InlineData("z:5", "1", 8, 50000, "VelreBex sent you 5 Zaps")]
	[InlineData("c:20", "1", 3, 52000, "VelreBex sent you 20  money")]
	[InlineData("z:5", "2", 3, 50000, null)]
	[InlineData("c20", "1", 3, 50000, null)]
	[InlineData("x:7", "1", 3, 50000, "VelreBex sent you 7 ")]
	public void ItemsFromTheServerAreCreditedByTypeAndSender(string item, string from, int zaps, long cents, string dialog)
	{
		AppController app = HostRun.App();
		GameObject go = new GameObject("sb");
		// The object is inactive, so its Start never runs and only the direct call below delivers
		// items.
		go.SetActive(false);
		go.AddComponent<SBSyncItems>().HandleSyncItems(new List<NBSyncItem> { new NBSyncItem { itemStr = item, itemFrom = from } });
		Assert.Equal((zaps, cents), (app.playerData.playerZaps, app.playerData.playerCents));
		Assert.Equal(dialog == null ? new string[0] : new[] { dialog }, Dialogs());
		// A credit is saved to PLAYERDATA at once.
		if (zaps != 3 || cents != 50000) Assert.Contains("\"playerZaps\":" + zaps + ",\"", PlayerPrefs.GetString("PLAYERDATA"));
	}

	[Fact]
	public void ItemsAreDeliveredOnceAndAMalformedOneIsNotCredited()
	{
		SyncServer server = new SyncServer();
		int port = server.Start(0);
		try {
			AppController app = HostRun.App();
			string id = http.GetStringAsync(Url(port) + "register").Result;
			// One valid item and one whose amount is not a number.
			foreach (string item in new[] { "z:2", "z:many" })
				http.GetStringAsync(Url(port) + "send?id=" + id + "&item=" + item + "&from=1").Wait();
			app.playerData.playerID = id;
			app.playerData.playerRegistered = true;
			NBSync.serverURL = Url(port);
			NBSync.Init();
			// Clears earlier subscribers so only the new object handles the items.
			NBSyncItems.SignalSyncItemsRecieved = null;
			new GameObject("sb").AddComponent<SBSyncItems>();	// its Start subscribes and asks for the items
			EngineHost.Frames(120);
			// 3 + 2 = 5; z:many adds nothing.
			Assert.Equal(5, app.playerData.playerZaps);
			NBSyncItems.getSyncItems();
			EngineHost.Frames(120);
			// A second fetch delivers nothing new.
			Assert.Equal(5, app.playerData.playerZaps);
			Assert.Equal(new[] { "VelreBex sent you 2 Zaps" }, Dialogs());
		}
		finally {
			// Resets the static sync state so later tests do not inherit it.
			NBSyncItems.SignalSyncItemsRecieved = null;
			NBSync.serverURL = null;
			server.Stop();
		}
	}
}
