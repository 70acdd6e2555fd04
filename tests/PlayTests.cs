/*
 * Plays the game end to end, both through a separate host process and in-process. The Game wrapper
 * feeds text commands to the host and reads back its printed screen dumps. Play reads those dumps
 * to steer the catcher by touch until an order ends. Each host test prepares a data folder with
 * Device, drives menus and orders, and then checks the dumps, the host log kept in All, and the
 * player data saved once the host has exited. The later facts build engine objects in the test
 * process after Fresh resets the engine, and check the order table, stack pricing, the emitter's
 * stock and the review timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using static IngType;

public class PlayTests
{
	// The host, driven interactively.
	sealed class Game : IDisposable
	{
		/// <summary>
		/// The host process. Its standard input and output are the only channel, so every Do call
		/// writes a batch and then reads up to a fixed marker.
		/// </summary>
		readonly Process p;
		/// <summary>
		/// Every line Do has read, in order, so tests can match log lines that span several
		/// commands, such as sound cues that come before a score report.
		/// </summary>
		public readonly System.Text.StringBuilder All = new();

		/// <summary>
		/// Runs Host.dll from the test output folder under dotnet, pointed at the given data
		/// folder, with input and output redirected so Do can script it.
		/// </summary>
		public Game(string dir) => p = Process.Start(new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--data", dir })
			{ RedirectStandardInput = true, RedirectStandardOutput = true });

		// Runs commands, returns what they printed ("frames 0" marks the end).
		public string Do(string cmds)
		{
			// Commands go one per line, followed by frames 0, which advances nothing but whose
			// echo marks the end of this batch's output. For example, "look; frames 4" becomes
			// three lines: look, frames 4 and frames 0.
			p.StandardInput.Write(cmds.Replace("; ", "\n") + "\nframes 0\n");
			p.StandardInput.Flush();
			// Keeps every line, including the "> " echoes of earlier commands, until the host
			// echoes "> frames 0". If the host exits first, ReadLine returns null and whatever was
			// read so far is returned.
			string s = "", l;
			while ((l = p.StandardOutput.ReadLine()) != null && l != "> frames 0") s += l + "\n";
			All.Append(s);
			return s;
		}

		// Until the order ends (returns that look): catches what the HUD needs (free play: 5 pieces), then the
		// top bun, avoiding an early one; fail catches the first; pieces stops at that stack size.
		public string Play(bool fail = false, int pieces = 99)
		{
			// Each round looks, aims, touches and lets four frames pass; the 5000-round cap keeps
			// a stuck order from looping forever.
			for (int n = 0; n < 5000; n++) {
				string t = Do("look");
				// The last Burger sprite in the dump is taken as the top of the stack; top[^1]
				// below throws if the stack shows no sprite.
				var top = Sprites(t, "Burger");
				// Stops on the complete or fail panel, or once the stack reaches pieces sprites,
				// and returns the dump that shows it.
				if (t.Contains("Canvas/OrderComplete/") || t.Contains("Canvas/OrderFail/") || top.Count >= pieces) return t;
				// Maps each HUD line number to the kind its icon shows; for example, "Line2/Ing
				// image ing9" maps "2" to "9".
				var ing = Regex.Matches(t, @"Line(\d)/Ing  image ing(\d+)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
				// Kinds still wanted: HUD lines whose count starts with 1-9, so a line that has
				// reached 0 drops out.
				var need = Regex.Matches(t, @"Line(\d)/Count  ""[1-9]").Select(m => ing[m.Groups[1].Value]).ToHashSet();
				int cx = top[^1].x, ty = top[^1].y;
				// Only pieces no lower than 5 below the stack top are kept, nearest first, so the
				// first match below is the next one to land.
				var fall = Sprites(t, "Emitter").Where(f => f.y > ty - 5).OrderBy(f => f.y).ToList();
				// No HUD lines means free play, where the bun is wanted once the stack has 6
				// sprites. Otherwise the bun is wanted when nothing is still needed, or at once
				// when fail asks to end the order early.
				bool sky = ing.Count == 0, finish = fail || (sky ? top.Count >= 6 : need.Count == 0);
				// Falling pieces of kind "2", the top bun, are hazards until the order is meant to
				// end.
				var bad = fall.Where(f => f.k == "2" && !finish).ToList();
				// safe x: leaves a close top bun over the stack behind, crosses no other
				bool Ok(int x) => !bad.Any(b => b.y < ty + 100 && (Math.Abs(b.x - cx) < 45 ? (x - cx) * (cx - b.x) < 0 || Math.Abs(x - b.x) < 80
					: b.x > Math.Min(cx, x) - 40 && b.x < Math.Max(cx, x) + 40));
				// The target is the lowest falling piece worth catching: the bun when finishing,
				// otherwise a needed kind, or any non-bun in free play. It must also have no
				// hazard bun within 70 sideways at or below it; the value is -1 when no piece
				// qualifies.
				int tx = fall.Where(f => (finish ? f.k == "2" : f.k != "2" && (sky || need.Contains(f.k)))
					&& !bad.Any(b => b.y < f.y + 10 && Math.Abs(b.x - f.x) < 70)).Select(f => f.x).DefaultIfEmpty(-1).First();
				// The fallback grid runs from 60 to 580 in steps of 20. Ok, worked through: with
				// the stack at cx=300 and a bun at x=320 just above it, x=350 moves toward the bun
				// and is rejected, x=250 is only 70 from it and is rejected, and x=230 passes. A
				// bun at 500 rejects any x above 460, since moving there would cross under it.
				var xs = Enumerable.Range(3, 27).Select(i => i * 20);
				// With no target, or an unsafe one, this picks among the safe grid points (or all
				// of them if none is safe) the one farthest from the nearest hazard within 300
				// above the stack. Ties go to the point closest to the stack, so with no hazards
				// every point scores 999 and the catcher stays near cx.
				if (tx < 0 || !Ok(tx))
					tx = (xs.Any(Ok) ? xs.Where(Ok) : xs).OrderByDescending(x => bad.Where(b => b.y < ty + 300).Select(b => Math.Abs(b.x - x)).DefaultIfEmpty(999).Min())
						.ThenBy(x => Math.Abs(x - cx)).First();
				// Moves the catcher to tx and lets four frames pass before the next look.
				Do("touch " + tx + "; frames 4");
			}
			throw new Exception("order did not end");
		}

		public void Dispose()
		{
			p.StandardInput.Close();	// the host quits at the end of input
			// Lets the host finish before a test reads the data folder; after 60 s it returns
			// anyway.
			p.WaitForExit(60000);
		}
	}

	/// <summary>
	/// Reads the sprite lines under root from a look dump as (kind, x, y), in dump order. For
	/// example, "Burger/a  sprite ing3 at (300,-12)" gives ("3", 300, -12); Multiline anchors each
	/// match at the start of a line.
	/// </summary>
	static List<(string k, int x, int y)> Sprites(string look, string root) => Regex.Matches(look, "^" + root + @"/\S+  sprite ing(\w+) at \((-?\d+),(-?\d+)\)", RegexOptions.Multiline)
		.Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value))).ToList();

	/// <summary>
	/// Opens the Play scene from the main menu, waiting for each scene to load.
	/// </summary>
	const string ToPlay = "wait 3; tap AppNavigation.PushScene Play; wait 2";

	/// <summary>
	/// Resets the in-process engine and points it at a new data folder, which is returned so a test
	/// can reuse it.
	/// </summary>
	static string Fresh() { EngineHost.Reset(); return EngineHost.DataPath = HostRun.NewDir(); }

	// A device: player data (touch on), keys.
	static string Device(PlayerData pd, params string[] keyValues)
	{
		// Turns touch control on, which Play needs in order to steer with touch; this sets the
		// field on the caller's object.
		pd.touchControls = 1;
		// PLAYERDATA holds the record as JSON, and keyValues adds more preference pairs, key then
		// value. The returned folder is what Game or --data is given.
		return HostRun.Prefs(new[] { "PLAYERDATA", JsonConvert.SerializeObject(pd) }.Concat(keyValues).ToArray());
	}

	/// <summary>
	/// Returns the text shown at Canvas/p, or an empty string when no such line exists.
	/// </summary>
	static string Get(string look, string p) => Regex.Match(look, "Canvas/" + Regex.Escape(p) + "  \"([^\"]*)\"").Groups[1].Value;

	/// <summary>
	/// The stack's kinds in dump order, for example "3,14".
	/// </summary>
	static string Stacked(string look) => string.Join(",", Sprites(look, "Burger").Select(s => s.k));

	/// <summary>
	/// Converts money text to whole cents, rounding so that 3.30 gives 330 despite floating-point
	/// error.
	/// </summary>
	static int Cents(string m) => (int)Math.Round(double.Parse(m) * 100);

	[Fact]
	public void NewPlayerWithTouchCompletesASizeOneOrderAndKeepsTheMoneyAfterARestart()
	{
		string dir = HostRun.NewDir(), name, total;
		using (var g = new Game(dir)) {
			// Presses the controls option in Options first, then opens Play.
			string start = g.Do("wait 3; tap AppNavigation.PushScene Options; wait 2; tap OptionsController.ControlsPressed; back; wait 2; " + ToPlay + "; look");
			name = Get(start, "OrderStart/Name");
			Assert.Equal("1x", Get(start, "OrderStart/Size"));
			// Starts the order and plays it out; the order's name must carry over to the complete
			// panel.
			string done = g.Do("tap PlayController.ToPlayState") + g.Play();
			Assert.Contains("OrderComplete/Name  \"" + name, done);
			// The breakdown needs at least two ingredient lines joined by an escaped double
			// newline, followed by a tip line such as "15% TIP: 0.42".
			Assert.Matches("Breakdown  \"\\d x [A-Z ]+(\\\\n\\\\n\\d x [A-Z ]+)+\"\n.*Tip  \"\\d+% TIP: \\d+\\.\\d\\d\"", done);
			total = Get(done, "OrderComplete/Total");
			string next = g.Do("tap PlayController.OrderCompleteDismissed; look");
			// Finishing raises the size to 2x and draws a different order.
			Assert.Equal(("2x", true), (Get(next, "OrderStart/Size"), name != Get(next, "OrderStart/Name")));
			// The log must show the checkoff and bell sounds before the score report, which is
			// sent in cents.
			Assert.Matches("play checkoff(.|\n)*play bell(.|\n)*Reporting score " + Cents(total) + " on leaderboard com.cymetor.skyburger.wages", g.All.ToString());
		}
		// Read only after the host has exited.
		PlayerData pd = HostRun.Saved(dir);
		int c = Cents(total);
		// The player starts with 50000 cents; one order worth c cents sets every total to c and
		// the size to 2.
		Assert.Equal((50000 + c, c, 1, c, 2, true), (pd.playerCents, pd.totalCentsEarned, pd.totalBurgers, pd.bestBurgerCents, pd.burgerSize, pd.playSeconds > 0));
		// A second host run on the same folder shows the money kept, 500 plus c/100 (for example
		// 500.42 for 42 cents), and then the stats screen.
		string again = HostRun.Run("wait 3; look; tap AppNavigation.PushScene Stats; wait 2; look", "--data", dir);
		Assert.Matches("Bux  \"" + (500 + c / 100.0).ToString("N2") + "\"(.|\n)*Burgers/Value  \"1\"\n.*\n.*BestBurger/Value  \"" + total, again);
	}

	[Fact]
	public void FailedOrderDropsTheSizeToOneAndAZapFinishesItAtItsSize()
	{
		// Starts at size 2 so the failure can be seen dropping it.
		string dir = Device(new PlayerData { burgerSize = 2 });
		using (var g = new Game(dir)) {
			g.Do(ToPlay + "; tap PlayController.ToPlayState");
			// Catching the bun first fails the order, and the zap offer costs 1.
			Assert.Contains("OrderFail/ZapButton/Cost  \"1\"", g.Play(true));
			Assert.Contains("play buzzer", g.All.ToString());
			// The drop to size 1 is saved at once, before any zap.
			Assert.Equal(1, HostRun.Saved(dir).burgerSize);
			string zapped = g.Do("tap PlayController.BunZapperTapped; look");
			// Zapping brings the HUD back and closes the fail panel.
			Assert.Matches("play zap(.|\n)*TopHud/Line0", zapped);
			Assert.DoesNotContain("OrderFail/", zapped);
			// The zapped order finishes at its old size, 2x, and the next one is 3x.
			Assert.Contains("OrderComplete/Size  \"2x\"", g.Play());
			Assert.Equal("3x", Get(g.Do("tap PlayController.OrderCompleteDismissed; look"), "OrderStart/Size"));
		}
		// One zap used leaves 2, and the saved size is 3.
		Assert.Equal((2, 3), (HostRun.Saved(dir).playerZaps, HostRun.Saved(dir).burgerSize));
	}

	[Fact]
	public void AZappedOrderQuitAndPlayedAgainGoesOnWithoutTheTopBun()
	{
		using var g = new Game(Device(new PlayerData { burgerSize = 2 }));
		g.Do(ToPlay + "; tap PlayController.ToPlayState");
		g.Play(true);
		// Zaps, pauses with back, quits with the left button, and then reopens the order.
		g.Do("tap PlayController.BunZapperTapped; back; wait 1; tap DialogController.LeftButtonTapped; wait 2; tap AppNavigation.PushScene Play; wait 2; tap PlayController.ToPlayState; wait 1");
		// The restored stack holds no top bun, kind "2".
		Assert.DoesNotContain("2", Stacked(g.Do("look")).Split(','));
		Assert.Contains("OrderComplete/Size  \"2x\"", g.Play());
	}

	[Fact]
	public void WithoutZapsBuyPanelOpensVideosZapAndNextStartsAtSizeOne()
	{
		// With no zaps left, tapping the zapper opens the buy panel instead of zapping.
		string dir = Device(new PlayerData { burgerSize = 3, playerZaps = 0 });
		using var g = new Game(dir);
		g.Do(ToPlay + "; tap PlayController.ToPlayState");
		g.Play(true);
		Assert.Contains("BuyZaps/FreeZapButton", g.Do("tap PlayController.BunZapperTapped; look"));
		// Takes the free zap, closes the panel with back, and then zaps.
		string free = g.Do("tap BuyZapsView.FreeZapTapped; wait 3; back; tap PlayController.BunZapperTapped; look");
		Assert.DoesNotContain("BuyZaps/", free);	// back closed it
		Assert.Contains("TopHud/Line0", free);	// zapped with the free zap
		// The free zap is not taken from the saved count.
		Assert.Equal(0, HostRun.Saved(dir).playerZaps);
		g.Play(true);
		// On the second failure, the video restart also zaps.
		string video = g.Do("tap PlayController.VideoRestartTapped; wait 3; look");
		Assert.Matches("play zap(.|\n)*TopHud/Line0", video);
		g.Play(true);
		// On the third failure, Next starts the following order over at 1x.
		Assert.Equal("1x", Get(g.Do("tap PlayController.OrderFailNextPressed; look"), "OrderStart/Size"));
	}

	[Fact]
	public void PauseResumesAndQuittingMidOrderBringsBackTheOrderAndStack()
	{
		using var g = new Game(Device(new PlayerData { burgerSize = 2 }));
		string start = g.Do(ToPlay + "; look; tap PlayController.ToPlayState");
		// Stops at three stack sprites so the order is still running when the game is paused.
		g.Play(false, 3);
		string paused = g.Do("back; wait 1; look");
		Assert.Contains("body \"Paused\" buttons: left \"Quit\", right \"Play\"", paused);
		// Compares only the text after each echoed look, since the earlier output in the two
		// batches differs.
		Assert.Equal(paused.Split("> look")[1], g.Do("wait 1; look").Split("> look")[1]);	// nothing falls
		g.Do("tap DialogController.RightButtonTapped");
		// Resumes, plays to four sprites and keeps the stack for the restore check.
		string stack = Stacked(g.Play(false, 4));
		// The host's pause and resume commands log a line carrying oSaveStr.
		Assert.Contains("oSaveStr: ", g.Do("pause; resume"));
		Assert.Contains("screen MainMenu", g.Do("back; wait 1; tap DialogController.LeftButtonTapped; wait 2; look"));	// Quit
		string again = g.Do("tap AppNavigation.PushScene Play; wait 2; look");
		// The same order and size come back after quitting.
		Assert.Equal((Get(start, "OrderStart/Name"), "2x"), (Get(again, "OrderStart/Name"), Get(again, "OrderStart/Size")));
		// StartsWith allows for pieces that land during the three-second wait.
		Assert.StartsWith(stack, Stacked(g.Do("tap PlayController.ToPlayState; wait 3; look")));
		Assert.Contains("screen MainMenu", g.Do("back; back; wait 2; look"));	// back pauses, again quits
	}

	[Fact]
	public void SizeFiveIsFreePlayWithFriendsMarkersAndReportsItsHeight()
	{
		string dir = Device(new PlayerData { burgerSize = 5 });
		Directory.CreateDirectory(dir + "/services");
		// A leaderboard file for the host's services, keyed by board id, with two names and their
		// scores.
		File.WriteAllText(dir + "/services/leaderboards.json", "{\"CggI3OHMolEQAhAR\":{\"Friend\":40,\"Nobody\":0}}");
		using var g = new Game(dir);
		string start = g.Do(ToPlay + "; look");
		Assert.Matches("play cheer(.|\n)*OrderStart/Name  \"TOWER BURGER\"\n.*Size  \"5x\"\n.*SkyLogo", start);
		Assert.Contains("Scores/SkyScore(Clone)/Name  \"Friend\"", start);
		// A name with a score of 0 gets no marker.
		Assert.DoesNotContain("Nobody\"", start);
		// In free play the breakdown lines are separated by a single escaped newline.
		Assert.Matches("Breakdown  \"\\d x [A-Z ]+(\\\\n\\d x [A-Z ]+)*\"", g.Do("tap PlayController.ToPlayState") + g.Play());
		// A nonzero height score goes to the board named in the file.
		Assert.Matches("Reporting score [1-9]\\d* on leaderboard CggI3OHMolEQAhAR", g.All.ToString());
		Assert.Equal("6x", Get(g.Do("tap PlayController.OrderCompleteDismissed; look"), "OrderStart/Size"));
	}

	[Fact]
	public void WagesPastTheNextLevelLevelUpWithDialogZapsAndBadges()
	{
		// 990 cents earned, so a single order passes the next level.
		string dir = Device(new PlayerData { totalCentsEarned = 990 }), dialog;
		using (var g = new Game(dir)) {
			g.Do(ToPlay + "; tap PlayController.ToPlayState");
			g.Play();
			// The level-up dialog is on screen after the order.
			dialog = g.Do("look");
			Assert.Contains("Reporting score 2 on leaderboard com.cymetor.skyburger.rank", g.All.ToString());
		}
		Match m = Regex.Match(dialog, "\"Congratulations!\" body \"You reached level 2! You earned 3 Zaps.\\\\n\\\\n10 new burgers unlocked!\\\\n\\\\n(\\d+) new custom");
		Assert.True(m.Success, dialog);
		// Rank 2, and three more zaps.
		Assert.Equal((2, 6), (HostRun.Saved(dir).playerRank, HostRun.Saved(dir).playerZaps));
		// Points the in-process engine at the folder so PlayerPrefs reads what the host saved.
		EngineHost.DataPath = dir;
		// The two badge counts add up to the number of new custom items the dialog names.
		Assert.Equal(int.Parse(m.Groups[1].Value), PlayerPrefs.GetInt("customCharBadgeCount") + PlayerPrefs.GetInt("customTruckBadgeCount"));
	}

	[Fact]
	public void AfterTheReviewWaitYesOpensTheStoreAndShareSendsIt()
	{
		// rr_ver matches this version and rr_time lies far in the past, so the review wait is
		// already over.
		using var g = new Game(Device(new PlayerData(), "rr_ver", AppUtil.VersionString(), "rr_time", "1"));
		g.Do(ToPlay + "; tap PlayController.ToPlayState");
		string total = Get(g.Play(), "OrderComplete/Total");
		Assert.Contains("rate it in the store?\" buttons: left \"No\", right \"Yes\"", g.Do("look"));
		// Yes opens the store page.
		Assert.Contains("[open url] market://details?id=com.velrebex.SkyBurger", g.Do("tap DialogController.RightButtonTapped; wait 1"));
		// Sharing sends text containing the order total, along with a 640x1136 image.
		Assert.Matches("\\[share\\] .*" + Regex.Escape(total) + ".* image 640x1136", g.Do("tap OrderCompleteView.ShareBurgerTapped; wait 1"));
	}

	[Theory]
	[InlineData("9:3:3,14", "BACON BURGER", "3x", "Line2/Count  \"2\"")]	// lines: cheese, bacon, beef, iceberg
	[InlineData("-1:7:", "TOWER BURGER", "7x", "SkyLogo")]
	public void SavedProgressPicksTheOrderAndSizeAndReplaysTheStack(string progress, string name, string size, string shown)
	{
		// orderProgress holds the order index, the size and the caught kinds, as SaveString writes
		// them; -1 is the free-play order, as IndexOfOrder(skyBurger) gives.
		string dir = Device(new PlayerData(), "orderProgress", progress);
		// Splitting on the echoed look puts the start screen in [1] and the stack after three
		// seconds in [2].
		string[] looks = HostRun.Run(ToPlay + "; look; tap PlayController.ToPlayState; wait 3; look", "--data", dir).Split("> look");
		Assert.Equal((name, size), (Get(looks[1], "OrderStart/Name"), Get(looks[1], "OrderStart/Size")));
		Assert.Contains(shown, looks[1] + looks[2]);
		// The stack shows one more sprite than there are saved kinds: "9:3:3,14" has 4 non-empty
		// fields, giving 3 sprites, and "-1:7:" gives 1.
		Assert.Equal(progress.Split(':', ',').Count(x => x != "") - 1, Sprites(looks[2], "Burger").Count);
		EngineHost.DataPath = dir;
		Assert.False(PlayerPrefs.HasKey("orderProgress"));	// read once
	}

	[Fact]
	public void OrderTableDrawsAndUnlocksByRankAndIndexesRoundTrip()
	{
		// Takes every order by index, as many as the unlocked counts for ranks 1 to 10 add up to.
		var all = Enumerable.Range(0, Enumerable.Range(1, 10).Sum(OrderTable.UnlockedCountForLevel)).Select(OrderTable.OrderAtIndex).ToList();
		Assert.Throws<IndexOutOfRangeException>(() => OrderTable.OrderAtIndex(all.Count));	// ranks 1-10 count every order
		// 200 draws per rank all fall between rank 1 and that rank.
		foreach (int rank in new[] { 1, 3, 10 }) Assert.All(Enumerable.Range(0, 200).Select(_ => OrderTable.RandomOrder(rank)), o => Assert.InRange(o.rank, 1, rank));
		Assert.Throws<ArgumentOutOfRangeException>(() => OrderTable.RandomOrder(0));
		Assert.Equal(new[] { TopBun, Beef, Ketchup, Iceberg, Tomato, Cheese, Mustard },
			OrderTable.UnlockedIngredients(1).Take(7));
		Assert.Equal(new[] { TopBun }, OrderTable.UnlockedIngredients(0));
		var three = OrderTable.UnlockedIngredients(3);	// what rank 1-3 orders use, once, and the top bun
		// Both sides are sorted, so only membership is compared.
		Assert.Equal(all.Where(o => o.rank <= 3).SelectMany(o => Enumerable.Range(0, o.Count).Select(o.IngTypeAtIndex)).Append(TopBun).Distinct().Order(), three.Order());
		Assert.Equal((10, 0, 0), (OrderTable.UnlockedCountForLevel(1), OrderTable.UnlockedCountForLevel(0), OrderTable.UnlockedCountForLevel(11)));
		// IndexOfOrder and OrderAtIndex round-trip to the very same object.
		Assert.All(all, o => Assert.Same(o, OrderTable.OrderAtIndex(OrderTable.IndexOfOrder(o))));
		// The free-play order and null have no index.
		Assert.Equal((-1, -1), (OrderTable.IndexOfOrder(OrderTable.skyBurger), OrderTable.IndexOfOrder(null)));
		Assert.Throws<IndexOutOfRangeException>(() => OrderTable.OrderAtIndex(-1));
	}

	[Fact]
	public void OrderCountsScaleEachShareByLinesTimesSizeRoundedUp()
	{
		Order cheese = OrderTable.OrderAtIndex(1);	// beef .25, ketchup .1, cheese .2, iceberg .2, tomato .25
		// At size 1, each count is share times 5 lines, rounded up: beef 1.25 gives 2, ketchup 0.5
		// gives 1, cheese 1.0 gives 1.
		Assert.Equal(new[] { 2, 1, 1, 1, 2 }, Enumerable.Range(0, 5).Select(i => cheese.IngCountAtIndex(i, 1)));
		// At size 3: beef 3.75 gives 4, ketchup 1.5 gives 2, cheese 3.0 gives 3.
		Assert.Equal(new[] { 4, 2, 3, 3, 4 }, Enumerable.Range(0, 5).Select(i => cheese.IngCountAtIndex(i, 3)));
		// IngCount looks up by kind, and a kind not in the order gives 0.
		Assert.Equal((4, 0), (cheese.IngCount(Tomato, 3), cheese.IngCount(Bacon, 3)));
		Assert.Equal(1, OrderTable.OrderAtIndex(14).IngCountAtIndex(0, 1));	// .33 x 3 lines
	}

	/// <summary>
	/// Starts a fresh engine, caches one blank sprite for every kind and its caught look, and sets
	/// a new emitter as the static instance; stacks add their pieces through it.
	/// </summary>
	static IngredientEmitter Emitter()
	{
		Fresh();
		Sprite spr = Sprite.Create(new Texture2D(128, 64), new Rect(0, 0, 128, 64), new Vector2(0.5f, 0.5f));
		foreach (int t in Enum.GetValues<IngType>()) Ingredient.SpriteCache["ing" + t] = Ingredient.SpriteCache["ing" + t + "_caught"] = spr;
		return IngredientEmitter.instance = new GameObject("Emitter").AddComponent<IngredientEmitter>();
	}

	/// <summary>
	/// Builds a stack for order o at the given size, adding each kind in turn through the emitter.
	/// </summary>
	static IngredientStack Stack(IngredientEmitter e, Order o, int size, params IngType[] add)
	{
		var s = new GameObject("Burger").AddComponent<IngredientStack>();
		s.Reset(o, size);
		foreach (IngType t in add) s.AddIngredient(new Ingredient(t), e);
		return s;
	}

	[Fact]
	public void StackPricesTipsCompletesScrollsZapsAndWritesItsSaveString()
	{
		IngredientEmitter e = Emitter();
		Order plain = OrderTable.OrderAtIndex(0);	// beef, ketchup, iceberg, tomato: 2 each at size 2
		IngredientStack s = Stack(e, plain, 2, Cheese, Beef, Beef, Beef, Ketchup, Ketchup, Iceberg, Iceberg, Tomato);
		// Plain at size 2 wants two of each kind, and one tomato is still missing.
		Assert.Equal((330, 6), (Cents(s.StackPriceStr()), s.TipPercent()));	// cheese: tip stays 0; 3rd beef: no price, -1 tip
		Assert.Equal((false, true, false), (s.OrderCompleted(), s.IngredientNeeded(Tomato), s.IngredientNeeded(TopBun)));
		s.AddIngredient(new Ingredient(Tomato), e);
		Assert.Equal((true, false, true), (s.OrderCompleted(), s.IngredientNeeded(Tomato), s.IngredientNeeded(TopBun)));
		// After the last tomato, 7% of 390 is 27.3, kept as 27, for a total of 417. The save
		// string is the order index, the size, and then every caught kind in order.
		Assert.Equal((390, 7, 27, 417, "0:2:4,3,3,3,9,9,5,5,8,8"), (Cents(s.StackPriceStr()), s.TipPercent(), s.TipValue(), s.TotalStackPrice(), s.SaveString()));
		s.ReduceTip();
		Assert.Equal(7, s.TipPercent());	// not above the floor of 5 x size
		// In free play at size 1 the stack is already complete with these seven pieces; it still
		// takes any kind, such as Fish, but never the bun.
		IngredientStack sky = Stack(e, OrderTable.skyBurger, 1, Cheese, Cheese, Bacon, Beef, Beef, Ketchup, Iceberg);
		Assert.Equal((395, 7, "-1:1:4,4,14,3,3,9,5"), (Cents(sky.StackPriceStr()), sky.TipPercent(), sky.SaveString()));
		Assert.Equal((true, true, false), (sky.OrderCompleted(), sky.IngredientNeeded(Fish), sky.IngredientNeeded(TopBun)));
		// Three reductions from 7 end at 5.
		sky.ReduceTip(); sky.ReduceTip(); sky.ReduceTip();
		Assert.Equal(5, sky.TipPercent());
		IngredientStack tall = Stack(e, plain, 1, Enumerable.Repeat(Beef, 10).ToArray());
		float y = tall.targetScroll;
		// The expected drop is one 64-pixel sprite divided by 6.83, about 9.37.
		tall.AddIngredient(new Ingredient(TopBun), e);	// past height 100: scrolls a piece
		Assert.Equal(y - 64 / 6.83f, tall.targetScroll, 3);
		// Zapping takes the bun off and restores the scroll target.
		tall.ZapBun();
		Assert.Equal((Beef, y, "0:1:" + string.Join(",", Enumerable.Repeat(3, 10))), (tall.Top().GetType(), tall.targetScroll, tall.SaveString()));
		IngredientStack bun = Stack(e, plain, 1, TopBun);
		// Zapping the only piece leaves the stack with no pieces.
		bun.ZapBun();
		bun.AddIngredient(new Ingredient(Beef), e);
		Assert.Equal("0:1:3", bun.SaveString());	// no comma before the first piece
	}

	[Fact]
	public void EmitterStocksTheOrderThenFillersUpToSevenOrNineKinds()
	{
		IngredientEmitter e = Emitter();
		// spawnable is private, so it is read by reflection after each SetOrder.
		var spawnable = typeof(IngredientEmitter).GetField("spawnable", BindingFlags.NonPublic | BindingFlags.Instance);
		List<IngType> Kinds(Order o) { e.SetOrder(o); return (List<IngType>)spawnable.GetValue(e); }
		// Order 0's four kinds come first, then the top bun, then fillers up to seven.
		Assert.Equal(new[] { Beef, Ketchup, Iceberg, Tomato, TopBun, Onions, Cheese }, Kinds(OrderTable.OrderAtIndex(0)));
		Assert.Equal(7, Kinds(OrderTable.OrderAtIndex(8)).Count);	// six lines and the top bun
		var seven = new[] { Beef, Cheese, Iceberg, Pickles, Onions, Tomato, Ketchup };	// nine slots, fillers run out
		Assert.Equal(seven.Append(TopBun), Kinds(new Order("X", 1, seven.Select(t => new KeyValuePair<IngType, float>(t, 1 / 7f)).ToList())));
		// The free-play stock follows the player's rank.
		AppController.appInstance.playerData = new PlayerData { playerRank = 3 };
		Assert.Equal(OrderTable.UnlockedIngredients(3), Kinds(OrderTable.skyBurger));
	}

	[Fact]
	public void ReviewWaitStartsPerVersionAndNoBlocksTheRequest()
	{
		Fresh();
		// Runs the check and returns how far rr_time lies ahead of now, in ticks.
		long Wait() { AppController.CheckReviewRequest(); return long.Parse(PlayerPrefs.GetString("rr_time")) - DateTime.UtcNow.Ticks; }
		// The first check sets the wait to 48 hours ahead.
		Assert.InRange(Wait(), TimeSpan.FromHours(47.9).Ticks, TimeSpan.FromHours(48).Ticks);
		PlayerPrefs.SetString("rr_ver", "0.0.1");	// another version: the wait starts again
		PlayerPrefs.SetString("rr_time", "1");
		Assert.True(Wait() > 0);
		// Response 0 is No.
		AppController.ReviewRequestResponse(0);
		PlayerPrefs.SetString("rr_time", "1");
		Assert.True(Wait() < 0);	// after No, never asked
	}
}
