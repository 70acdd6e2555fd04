// The host's `look`: prints what is on the screen, an open dialog first, then each active object that shows something.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Look
{
	// Active objects, depth-first from the roots, with their paths.
	public static IEnumerable<(GameObject go, string path)> Walk()
	{
		// The roots are copied into a list before the walk starts, so the set of roots is fixed at
		// that moment. Children are still read lazily, as the enumeration reaches them.
		return EngineHost.RootObjects().ToList().SelectMany(r => Walk(r, r.name));
	}

	static IEnumerable<(GameObject go, string path)> Walk(GameObject go, string path)
	{
		// An inactive object ends its whole branch: none of its children are visited, even ones
		// that are active themselves.
		if (go == null || !go.activeSelf) {
			yield break;
		}
		yield return (go, path);
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) {
			GameObject c = t.GetChild(i).gameObject;
			// Paths join names with "/", so a label inside the Play button on the canvas comes out
			// as "Canvas/PlayButton/Label".
			foreach (var x in Walk(c, path + "/" + c.name)) {
				yield return x;
			}
		}
	}

	// The buttons a touch reaches: active and shown; while a dialog or the loading cover is up, only its own.
	public static List<(Button b, string path)> Tappable()
	{
		var all = Walk().ToList();
		// The cover is the last object in walk order that has a DialogController or
		// LoadingController. With none, the default tuple gives a null path and no button is
		// filtered out.
		string cover = all.LastOrDefault(p => p.go.GetComponent<DialogController>() != null || p.go.GetComponent<LoadingController>() != null).path;
		// Matching on cover + "/" keeps a sibling such as "Dialog2" from counting as a child of
		// "Dialog".
		return all.Where(p => cover == null || p.path == cover || p.path.StartsWith(cover + "/"))
			.Select(p => (b: p.go.GetComponent<Button>(), p.path))
			.Where(p => p.b != null && p.b.enabled && (p.b.image == null || p.b.image.enabled)).ToList();
	}

	public static void Print()
	{
		var objects = Walk().ToList();
		// Tappable buttons are collected once, as game objects, so each printed object can be
		// checked against them.
		var taps = Tappable().Select(p => p.b.gameObject).ToList();
		Console.WriteLine("screen " + EngineHost.CurrentScene + " " + Screen.width + "x" + Screen.height);
		// This first pass only prints dialogs, so an open dialog always comes before every other
		// line.
		foreach (var (go, _) in objects) {
			DialogController d = go.GetComponent<DialogController>();
			if (d != null && d.enabled) {
				var buttons = new List<string>();
				if (d.leftButtonObj.activeSelf) buttons.Add("left " + Q(d.leftButtonLabel.text));
				if (d.rightButtonObj.activeSelf) buttons.Add("right " + Q(d.rightButtonLabel.text));
				Console.WriteLine("DIALOG title " + Q(d.titleLabel.text) + " body " + Q(d.bodyLabel.text)
					+ " buttons: " + (buttons.Count == 0 ? "none" : string.Join(", ", buttons))
					+ (d.sprite.gameObject.activeSelf ? " picture " + SpriteName(d.sprite.overrideSprite ?? d.sprite.sprite) : ""));
			}
		}
		foreach (var (go, path) in objects) {
			var parts = new List<string>();
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled) parts.Add(Q(text.text));
			Image img = go.GetComponent<Image>();
			if (img != null && img.enabled) parts.Add("image " + SpriteName(img.overrideSprite ?? img.sprite));
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			if (sr != null) {
				// The continue drops the whole line, including any text or image already collected
				// for this object.
				Vector3 p = go.transform.position;
				// Sprites off the screen (the sprite cache, pieces not yet fallen in) are not visible.
				if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) {
					continue;
				}
				parts.Add("sprite " + SpriteName(sr.sprite) + " at (" + Math.Round(p.x) + "," + Math.Round(p.y) + ")");
			}
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) parts.Add("slider " + F(slider.value));
			TextMesh tm = go.GetComponent<TextMesh>();
			if (tm != null) parts.Add("textmesh " + Q(tm.text));
			// Objects with nothing to show, such as plain containers, print no line.
			if (parts.Count == 0) {
				continue;
			}
			// Anchors print only when they differ from the full-parent stretch. The Sensitivity
			// slider, for example, adds "anchors (0.1,0.55)-(0.9,0.6)".
			if (go.transform is RectTransform rt && (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.one)) {
				parts.Add("anchors (" + F(rt.anchorMin.x) + "," + F(rt.anchorMin.y) + ")-(" + F(rt.anchorMax.x) + "," + F(rt.anchorMax.y) + ")");
			}
			if (taps.Contains(go)) parts.Add("[tap]");
			Console.WriteLine(path + "  " + string.Join("  ", parts));
		}
	}

	static string SpriteName(Sprite s)
	{
		return s == null ? "-" : s.name;
	}

	static string Q(string s)
	{
		// Newlines are escaped so each object stays on one output line. A null string prints as
		// "".
		return "\"" + (s ?? "").Replace("\n", "\\n") + "\"";
	}

	static string F(float v)
	{
		// F uses at most three decimals and the invariant culture, so 0.55f prints "0.55", 2.5f
		// prints "2.5" and 1 prints "1".
		return v.ToString("0.###", CultureInfo.InvariantCulture);
	}
}
