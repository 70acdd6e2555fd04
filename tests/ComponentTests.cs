// The test scenes, the small components and the public calls no screen makes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// Runs Test1 for four frames and looks while the Scene1 clone is still sliding, looks again
	/// after 2 s when it has come to rest, then taps across to Test2 and back. Splitting on "&gt;
	/// look" and skipping the first piece leaves one piece per look, and each piece also holds the
	/// output of the commands after that look.
	/// </summary>
	[Fact]
	public void TestScenesJumpBackAndForthAndThePrefabSlidesInToZero()
	{
		string output = HostRun.Run("frames 4; look; wait 2; look; tap Scene1Controller.jumpToScene2; look; tap Scene2Controller.backButtonTapped; look",
			"--data", HostRun.NewDir(), "--scene", "Test1");
		string[] looks = output.Split("> look").Skip(1).ToArray();
		float x = float.Parse(Regex.Match(looks[0], @"Scene1\(Clone\)  sprite scene1 at \((\d+),0\)").Groups[1].Value);
		Assert.InRange(x, 1, 640);	// on its way in from the right
		Assert.Contains("Scene1(Clone)  sprite scene1 at (0,0)", looks[1]);
		// Collects every logged go.x step in order, parsed with the invariant culture so that a
		// decimal point or an exponent reads the same on any machine.
		float[] xs = Regex.Matches(output, @"go\.x: ([\d.E-]+)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
		Assert.True(xs.Zip(xs.Skip(1), (a, b) => b < a).All(d => d) && xs[^1] > 0);	// eases down, then rests at 0 without more steps
		Assert.Contains("screen Test2", looks[2]);
		Assert.Contains("Canvas/BackButton", looks[2]);
		Assert.Contains("screen Test1", looks[3]);
		Assert.Contains("Canvas/Scene2Button", looks[3]);
	}

	/// <summary>
	/// Upper was upper-cased on start, Streaming took logo.png.bytes from the streaming assets, and
	/// the TextMesh got its text. The hit_pos sound must play exactly once, and only after the tap
	/// on ClickButton.
	/// </summary>
	[Fact]
	public void ComponentsOnTest1DoTheirPart()
	{
		string output = HostRun.Run("frames 2; look; tap Button.onClick @ClickButton", "--data", HostRun.NewDir(), "--scene", "Test1");
		string look = HostRun.LastLook(output);
		Assert.Contains("Canvas/Upper  \"UPPER-CASED AT START\"", look);
		Assert.Contains("Canvas/Streaming  image logo.png.bytes", look);
		Assert.Contains("TextMesh  textmesh \"Burger Stack\"", look);
		Assert.DoesNotContain("hit_pos", output.Substring(0, output.IndexOf("> tap")));
		Assert.Single(Regex.Matches(output, @"\[audio\] play hit_pos vol 1"));
	}

	[Fact]
	public void LocalizedTextMeshAddsItsTextMeshAndNeedsAKey()
	{
		EngineHost.Reset();
		EngineHost.DataPath = HostRun.NewDir();
		var log = new StringWriter();
		TextWriter stdout = Console.Out;
		// The error is logged while AddComponent runs, and Debug writes to Console, so Console is
		// captured only around that call and restored in finally even if the call throws.
		Console.SetOut(log);
		LocalizedTextMesh ltm;
		try {
			ltm = new GameObject("Sign").AddComponent<LocalizedTextMesh>();
		}
		finally {
			Console.SetOut(stdout);
		}
		// The component added a TextMesh of its own, which stays empty until a key is given.
		TextMesh tm = ltm.GetComponent<TextMesh>();
		Assert.NotNull(tm);
		Assert.Contains("ERROR: Please set the KeyValue that should be used for this TextMesh (Sign)", log.ToString());
		Assert.True(string.IsNullOrEmpty(tm.text));
		// With a key, the text is the localized string and not the key echoed back.
		ltm.LocalizeTextMesh("LBL_STATS");
		Assert.Equal(Language.Get("LBL_STATS"), tm.text);
		Assert.NotEqual("LBL_STATS", tm.text);
	}

	[Fact]
	public void CirclesIntersectWhenTheyOverlapOrTouch()
	{
		// Circles intersect when the distance between centres is at most the sum of the radii.
		// (3,0) is 3 from the origin and 1 + 2 = 3, so touching counts. (1,1) is about 1.41 away,
		// under 2. (3.01,0) is just over 3. (-2,-2) is about 2.83 away, over 1 + 1.8 = 2.8.
		var a = new RXCircle(new Vector2(0, 0), 1);
		Assert.True(a.CheckIntersectWithCircle(new RXCircle(new Vector2(3, 0), 2)));	// touching
		Assert.True(new RXCircle(new Vector2(3, 0), 2).CheckIntersectWithCircle(a));
		Assert.True(a.CheckIntersectWithCircle(new RXCircle(new Vector2(1, 1), 1)));
		Assert.True(a.CheckIntersectWithCircle(new RXCircle(new Vector2(0, 0), 0.2f)));	// inside
		Assert.False(a.CheckIntersectWithCircle(new RXCircle(new Vector2(3.01f, 0), 2)));
		Assert.False(a.CheckIntersectWithCircle(new RXCircle(new Vector2(-2, -2), 1.8f)));
	}

	[Fact]
	public void PlayerBuxStringShowsCentsAsMoney()
	{
		AppController app = AppController.appInstance;
		PlayerData old = app.playerData;
		// The app instance is shared by every test, so its player data and the culture are
		// restored in finally. The invariant culture groups with commas and uses a point, so
		// 123456789 cents read 1,234,567.89.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		try {
			var cases = new Dictionary<long, string> { [0] = "0.00", [5] = "0.05", [50000] = "500.00", [123456789] = "1,234,567.89" };
			foreach (var c in cases) {
				app.playerData = new PlayerData { playerCents = c.Key };
				Assert.Equal(c.Value, app.PlayerBuxString());
			}
		}
		finally {
			app.playerData = old;
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void TruckUpdateAspectRatioKeepsItsShapeAfterASizeChange()
	{
		EngineHost.Reset();
		EngineHost.DataPath = HostRun.NewDir();
		EngineHost.SetScreen(1000, 1200);
		var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
		var rt = new GameObject("Truck").AddComponent<RectTransform>();
		rt.SetParent(canvas, false);
		rt.anchorMin = new Vector2(0, 0.1f);
		rt.anchorMax = new Vector2(1, 0.1f);
		rt.offsetMin = rt.offsetMax = Vector2.zero;
		Truck truck = rt.gameObject.AddComponent<Truck>();
		// The pixel height stays 690 once the 1000 px width fixes it. On 1200 that is 0.575 of the
		// height above the bottom anchor at 0.1. On 2000 it is 690 / 2000 = 0.345, so the top
		// anchor drops to 0.445 while the bottom and the sides stay put.
		truck.UpdateAspectRatio();
		Assert.Equal(0.675f, rt.anchorMax.y, 3);	// 1000 px wide: 690 px high on 1200
		Assert.Equal(1f, rt.anchorMax.x);
		EngineHost.SetScreen(1000, 2000);
		truck.UpdateAspectRatio();
		Assert.Equal(0.445f, rt.anchorMax.y, 3);
		Assert.Equal(0.1f, rt.anchorMin.y, 5);
	}

	[Fact]
	public void AMissingStreamingPictureIsNeitherShownNorCached()
	{
		EngineHost.Reset();
		EngineHost.DataPath = HostRun.NewDir();
		var img = new GameObject("Picture").AddComponent<UnityEngine.UI.Image>();
		PersistentBehavior.OverrideWithStreamingAssetSprite(img, "missing.png.bytes", true);
		EngineHost.Frames(3);
		// The second call comes 3 frames later, so a result cached by the first call would show
		// now. overrideSprite falls back to sprite, which is also null here, so null means neither
		// call set anything.
		PersistentBehavior.OverrideWithStreamingAssetSprite(img, "missing.png.bytes", true);
		Assert.Null(img.overrideSprite);
	}

	// ---- WaitForScreenshotFile ----

	static byte[] Png(int w, int h)
	{
		// Builds a 24-byte buffer: the fixed 16-byte prefix, then w and h as big-endian 32-bit
		// integers at offsets 16 and 20.
		byte[] b = new byte[24];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
		BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(16), w);
		BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(20), h);
		return b;
	}

	// Starts the wait with a callback set by StartScreenshot (whose own in-memory shot comes first), then
	// writes each step's file (null: none) and runs 2 s; gives the textures handed over so far after each step.
	static List<Texture2D>[] WaitWithFiles(params byte[][] steps)
	{
		EngineHost.Reset();
		EngineHost.DataPath = HostRun.NewDir();
		var got = new List<Texture2D>();
		// StartScreenshot hands its in-memory shot to got.Add after one frame. That 640-wide shot
		// is checked and then cleared, so the returned lists hold only what the file wait
		// delivers.
		PersistentBehavior.StartScreenshot(null, got.Add);
		EngineHost.Frame();
		Assert.Equal(640, Assert.Single(got).width);
		got.Clear();
		// The wait is a static coroutine started on a throwaway object. Each step then writes the
		// file or leaves it as it is, and runs 2 s of game time. ToList copies the textures so
		// far, so later steps don't change earlier snapshots.
		new GameObject("Waiter").AddComponent<PersistentBehavior>().StartCoroutine(PersistentBehavior.WaitForScreenshotFile());
		string file = Path.Combine(EngineHost.DataPath, "screenshot.png");
		return steps.Select(step => {
			if (step != null) File.WriteAllBytes(file, step);
			EngineHost.Seconds(2);
			return got.ToList();
		}).ToArray();
	}

	[Fact]
	public void ScreenshotWaitPollsUntilAFileWrittenLateThenHandsItOverOnce()
	{
		// The steps are no file, an empty file, then a 320-wide file, and only the third hands
		// over a texture. Rewriting the file 330 wide afterwards hands over nothing more.
		var after = WaitWithFiles(null, new byte[0], Png(320, 1136), Png(330, 1136));
		Assert.Equal(new[] { 0, 0, 1, 1 }, after.Select(g => g.Count));
		Assert.Equal((320, 1136), (after[3][0].width, after[3][0].height));
		// Opening with FileShare.None fails while any other handle to the file is open, so this
		// throws if the wait kept its stream.
		using (new FileStream(Path.Combine(EngineHost.DataPath, "screenshot.png"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }	// no stream left open
	}

	[Fact]
	public void ScreenshotWaitSkipsAFileOfTheWrongHeight()
	{
		// 1136 is Screen.height's default. The 320 x 1000 file and the swapped 1136 x 640 file are
		// both skipped, and only the 330-wide file of that height is taken.
		var after = WaitWithFiles(Png(320, 1000), Png(1136, 640), Png(330, 1136));
		Assert.Equal(new[] { 0, 0, 1 }, after.Select(g => g.Count));
		Assert.Equal(330, after[2][0].width);
	}
}
