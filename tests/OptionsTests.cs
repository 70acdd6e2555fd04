/*
 * Drives the game through HostRun scripts (tap, wait, look, back, touch) and checks the Options
 * screen: level and XP, build and code display, music, sound, language, controls, sensitivity,
 * reset and the service buttons. Most tests run the game twice on one data directory, so the
 * second run proves the choice was saved, not only shown. Looks splits a run's output at each ">
 * look" so that each snapshot can be checked apart from the others. Three tests skip the screen:
 * one calls AppController, one calls NBSoundManager directly, and one reads the language JSON
 * files from disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// Startup wait, then the Options scene is pushed; most scripts here begin with it.
	/// </summary>
	const string Open = "wait 3; tap AppNavigation.PushScene Options; wait 2";

	// The text of each `look` in a run, in order (index 0 is what came before the first).
	static string[] Looks(string output) => output.Split("> look");

	[Fact]
	public void OptionsShowsLevelXpBuildAndTheFcodeOnceRegistered()
	{
		// A local sync server is started on a free port so that the build and code rows have
		// something to register with; it is stopped in finally even when an assertion fails.
		var server = new SyncServer();
		int port = server.Start(0);
		try {
			string look = HostRun.LastLook(HostRun.Run(Open + "; look", "--data", HostRun.NewDir(), "--sync", "http://127.0.0.1:" + port + "/"));
			Assert.Contains("screen Options", look);
			Assert.Contains("Canvas/Level  \"LEVEL 1\"", look);
			Assert.Contains("Canvas/XP/Value  \"0/10\"", look);
			// Only the form of the build (three dotted numbers) and of the code (eight capital
			// letters or digits) is checked, since their values are not fixed.
			Assert.Matches("Canvas/Build/Value  \"\\d+\\.\\d+\\.\\d+\"", look);
			Assert.Matches("Canvas/FCode/Value  \"[A-Z0-9]{8}\"", look);
		}
		finally {
			server.Stop();
		}
	}

	[Fact]
	public void MusicAndSoundOffSilenceTheGameAndHoldAfterARestart()
	{
		string dir = HostRun.NewDir();
		// Both toggles are pressed, then the scripts go to the truck customizer, a screen that
		// plays the whoosh sound when sound is on.
		string first = HostRun.Run(Open + "; tap OptionsController.MusicPressed; tap OptionsController.SfxPressed; look; back; wait 2; "
			+ "tap AppNavigation.PushScene Customize; wait 2; tap AppNavigation.PushScene CustomizeTruck; wait 2", "--data", dir);
		// Music starts at launch and stops once muted, so both lines appear.
		Assert.Contains("[audio] play music0", first);
		Assert.Contains("[audio] stop music0", first);
		Assert.Contains("MusicButton  image button_music_off", Looks(first)[1]);
		Assert.Contains("SfxButton  image button_sound_off", Looks(first)[1]);
		Assert.DoesNotContain("[audio] play whoosh", first);

		// Second launch on the same directory: look 1 shows the saved mute, then both toggles are
		// pressed again before look 2.
		string[] second = Looks(HostRun.Run(Open + "; look; tap OptionsController.MusicPressed; tap OptionsController.SfxPressed; look; "
			+ "back; wait 2; tap AppNavigation.PushScene Customize; wait 2; tap AppNavigation.PushScene CustomizeTruck; wait 2", "--data", dir));
		// Nothing plays before the first look, so both mute flags came back from the saved data.
		Assert.DoesNotContain("[audio] play", second[0]);
		Assert.Contains("MusicButton  image button_music_off", second[1]);
		// Unmuting starts music0 without any new play request for it.
		Assert.Contains("[audio] play music0", second[1]);
		Assert.Contains("MusicButton  image button_music_on", second[2]);
		Assert.Contains("SfxButton  image button_sound_on", second[2]);
		Assert.Contains("[audio] play whoosh", second[2]);
	}

	[Fact]
	public void NextLanguageTwiceShowsFrenchThenItalianEverywhereAlsoAfterARestart()
	{
		string dir = HostRun.NewDir();
		// Three looks: French, then Italian, then the main menu after back, still in Italian.
		string[] looks = Looks(HostRun.Run(Open + "; tap OptionsController.NextLang; wait 1; look; tap OptionsController.NextLang; wait 1; look; back; wait 2; look", "--data", dir));
		Assert.Contains("Canvas/Language  \"FRANÇAIS\"", looks[1]);
		Assert.Contains("Canvas/MusicButton/Label  \"MUSIQUE\"", looks[1]);
		Assert.Contains("Canvas/Language  \"ITALIANO\"", looks[2]);
		Assert.Contains("Canvas/MusicButton/Label  \"MUSICA\"", looks[2]);
		Assert.Contains("Canvas/Level  \"LIVELLO 1\"", looks[2]);
		Assert.Contains("Canvas/PlayButton/Label  \"GIOCA\"", looks[3]);

		// A fresh launch with no Options taps proves the language was saved.
		string look = HostRun.LastLook(HostRun.Run("wait 3; look", "--data", dir));
		Assert.Contains("Canvas/PlayButton/Label  \"GIOCA\"", look);
		Assert.Contains("Canvas/BottomBar/Rank  \"Livello 1\"", look);
	}

	[Fact]
	public void PreviousFromEnglishWrapsToJapaneseWithItsTitleAndNextWrapsBackToEnglish()
	{
		// Look 1 is Options after PrevLang, look 2 the main menu, look 3 the Play screen, and look
		// 4 Options again after NextLang.
		string[] looks = Looks(HostRun.Run(Open + "; tap OptionsController.PrevLang; wait 1; look; back; wait 3; look; "
			+ "tap AppNavigation.PushScene Play; wait 2; look; back; wait 2; tap AppNavigation.PushScene Options; wait 2; tap OptionsController.NextLang; wait 1; look",
			"--data", HostRun.NewDir()));
		// Going back one from English lands on Japanese, the last entry in the cycle.
		Assert.Contains("Canvas/Language  \"日本語\"", looks[1]);
		Assert.Contains("Canvas/BackButton/Label  \"戻る\"", looks[1]);
		Assert.Contains("Canvas/Title  image MenuTitle_JA", looks[2]);
		Assert.Contains("Canvas/PlayButton/Label  \"プレイ\"", looks[2]);
		Assert.Contains("localTitle: MenuTitle_JA", looks[2]); // logged by Play's order-start view
		Assert.Contains("screen Play", looks[3]);
		// One step forward from Japanese wraps to English.
		Assert.Contains("Canvas/Language  \"ENGLISH\"", looks[4]);
		Assert.Contains("Canvas/BackButton/Label  \"BACK\"", looks[4]);
	}

	[Fact]
	public void TouchControlsAndSensitivityAreSavedAndTheNextOrderSteersByTouch()
	{
		string dir = HostRun.NewDir();
		// The first look is taken before the slider is set, so it shows the default of 1.5.
		string[] first = Looks(HostRun.Run(Open + "; look; tap Slider.set_value 2 @Sensitivity; tap OptionsController.ControlsPressed; look", "--data", dir));
		Assert.Contains("Canvas/Sensitivity  slider 1.5", first[1]);
		Assert.Contains("Canvas/ControlsButton/Label  \"Tilt\"", first[1]);
		Assert.Contains("Canvas/ControlsButton/Label  \"Touch\"", first[2]);

		// The second run checks the saved slider and mode, then touches at x 100 and x 540 during
		// a Play order.
		string[] second = Looks(HostRun.Run(Open + "; look; back; wait 2; tap AppNavigation.PushScene Play; wait 2; tap PlayController.ToPlayState; "
			+ "touch 100; wait 3; look; touch 540; wait 2; look", "--data", dir));
		Assert.Contains("Canvas/Sensitivity  slider 2", second[1]);
		Assert.Contains("Canvas/ControlsButton/Label  \"Touch\"", second[1]);
		// In touch mode the bottom bun follows the touch's x, first to 100 and then to 540.
		Assert.Matches("Burger/ingredient_BottomBun  sprite ing1 at \\(100,", second[2]);
		Assert.Matches("Burger/ingredient_BottomBun  sprite ing1 at \\(540,", second[3]);
	}

	[Fact]
	public void ResetBringsTheMoneyBackAndTheServiceButtonsAnswer()
	{
		// The free truck reward lifts the money from 500.00 to 550.00, and reset brings it back to
		// 500.00.
		string output = HostRun.Run("wait 3; tap AppNavigation.PushScene Customize; wait 2; tap AppNavigation.PushScene CustomizeTruck; wait 2; "
			+ "tap CustomizeTruckController.FreeButton; wait 5; back; wait 2; back; wait 2; look; tap AppNavigation.PushScene Options; wait 2; "
			+ "tap OptionsController.GameCenterPressed; tap OptionsController.MoreGamesPressed; tap OptionsController.AuthenticateFB; wait 2; look; "
			+ "tap OptionsController.AuthenticateFB; wait 2; look; tap OptionsController.ResetGame; back; wait 2; look", "--data", HostRun.NewDir());
		string[] looks = Looks(output);
		Assert.Contains("Canvas/BottomBar/Bux  \"550.00\"", looks[1]);
		Assert.Contains("[google play] leaderboards UI", looks[1]);
		Assert.Contains("[open url] http://", looks[1]);
		// Looks 2 and 3 show that AuthenticateFB toggles the button between Disconnect and
		// Connect.
		Assert.Contains("Canvas/FacebookButton/Label  \"Disconnect\"", looks[2]);
		Assert.Contains("Canvas/FacebookButton/Label  \"Connect\"", looks[3]);
		Assert.Contains("Canvas/BottomBar/Bux  \"500.00\"", looks[4]);
	}

	/// <summary>
	/// Levels 1 to 5 need 0, 1000, 6000, 23000 and 68000 cents in total.
	/// </summary>
	[Fact]
	public void CentsForLevelGrowsAsTheQuarticRule() => Assert.Equal(new long[] { 0, 1000, 6000, 23000, 68000 }, Enumerable.Range(1, 5).Select(AppController.CentsForLvl));

	[Fact]
	public void XpCountsFromTheCurrentLevelInWholeMoneyOverTheNextLevelsNeed()
	{
		// Level 3 starts at 6,000 cents; 18,345 earned is 12,345 (123) into it; level 4 needs 23,000 (230).
		string dir = HostRun.Prefs("PLAYERDATA", "{\"playerRank\":3,\"totalCentsEarned\":18345}");
		string look = HostRun.LastLook(HostRun.Run(Open + "; look", "--data", dir));
		Assert.Contains("Canvas/Level  \"LEVEL 3\"", look);
		// 12,345 cents into the level shows as 123, since whole money drops the 45 cents.
		Assert.Contains("Canvas/XP/Value  \"123/230\"", look);
	}

	[Fact]
	public void MuteFlagsPersistAndAMutedTrackIsRememberedUntilUnmuted()
	{
		// This runs in-process: the engine is reset, and Console output is sent to a StringWriter
		// so that the audio log can be read; both are restored in finally.
		EngineHost.Reset();
		string dir = HostRun.NewDir();
		EngineHost.DataPath = dir;
		TextWriter stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try {
			NBSoundManager.isMusicMuted = true;
			NBSoundManager.isSFXMuted = true;
			EngineHost.DataPath = dir; // reloads the saved prefs, as a restart does
			Assert.True(NBSoundManager.isMusicMuted);
			Assert.True(NBSoundManager.isSFXMuted);
			// Both calls are muted, so nothing is logged, yet track 0 is kept for later.
			NBSoundManager.PlayMusicTrack(0);
			NBSoundManager.PlaySound("whoosh");
			Assert.DoesNotContain("[audio] play", log.ToString());
			// Clearing the music flag starts the kept track; the whoosh call carries volume 2,
			// which the log reports as "vol 2".
			NBSoundManager.isMusicMuted = false;
			NBSoundManager.isSFXMuted = false;
			NBSoundManager.PlaySound("whoosh", 2f);
			Assert.Contains("[audio] play music0", log.ToString());
			Assert.Contains("[audio] play whoosh vol 2", log.ToString());
			// An unknown sound name is logged as missing and raises no exception.
			NBSoundManager.PlaySound("nosuchsound");
			Assert.Contains("Sound not found: nosuchsound", log.ToString());
		}
		finally {
			Console.SetOut(stdout);
			EngineHost.Reset();
		}
	}

	[Fact]
	public void EveryStringsTableHoldsEveryEnglishKeyWithText()
	{
		// Each table is read from the build output's Resources/Languages folder.
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
		var en = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(Path.Combine(dir, "EN.json")));
		foreach (string code in new[] { "FR", "IT", "DE", "ES", "ZH", "JA" }) {
			var table = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(Path.Combine(dir, code + ".json")));
			// Each table must have exactly the same keys as EN, compared after sorting, and no
			// value may be blank or only whitespace.
			Assert.Equal(en.Keys.OrderBy(k => k), table.Keys.OrderBy(k => k));
			Assert.DoesNotContain(table, kv => kv.Value.Trim().Length == 0);
		}
	}
}
