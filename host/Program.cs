// The host example: does the engine's part (scenes, frames, input) and reads a player's actions from stdin.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

static class Program
{
	static int Main(string[] args)
	{
		// These defaults hold for any flag that is not given. Width and height default to
		// 640x1136.
		string data = "./data", services = null, player = null, sync = null, first = "FirstScene";
		int w = 640, h = 1136;
		// Arguments are read in pairs, and a lone last argument is skipped. An unknown flag prints
		// the usage line and exits with code 2.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			string v = args[i + 1];
			switch (args[i]) {
			case "--data": data = v; break;
			case "--services": services = v; break;
			case "--player": player = v; break;
			case "--sync": sync = v; break;
			case "--scene": first = v; break;
			case "--screen":
				// The value is lowercased before splitting, so "720X1280" works like "720x1280".
				// Both parts must parse as integers.
				string[] wh = v.ToLowerInvariant().Split('x');
				w = int.Parse(wh[0]);
				h = int.Parse(wh[1]);
				break;
			default:
				Console.Error.WriteLine("usage: Host [--data DIR] [--services DIR] [--player NAME] [--screen WxH] [--scene NAME] [--sync URL]");
				return 2;
			}
		}
		Directory.CreateDirectory(data);
		EngineHost.DataPath = Path.GetFullPath(data);
		// Without --services, the services folder is "services" inside the data folder. Both
		// folders are created if missing.
		PlatformStandIns.Folder = Path.GetFullPath(services ?? Path.Combine(data, "services"));
		Directory.CreateDirectory(PlatformStandIns.Folder);
		if (player != null) {
			PlatformStandIns.PlayerName = player;
		}
		if (sync != null) {
			// Trailing slashes are trimmed and exactly one is added back, so the URL always ends
			// in a single "/".
			NBSync.serverURL = sync.TrimEnd('/') + "/";
		}
		// The screen size, scene names, builder and registrations are all set before the first
		// LoadScene, which builds its scene through SceneBuilder.
		EngineHost.SetScreen(w, h);
		EngineHost.SceneNames = Scenes.Names;
		EngineHost.SceneBuilder = Scenes.Build;
		Scenes.Register();
		// The first scene loads inside Run, so an exception while building it is printed and the
		// command loop still starts.
		Run(() => EngineHost.LoadScene(first));

		string line;
		// Input ends at end of stream, on "quit", or when the engine asks to quit. Blank lines are
		// skipped and never echoed.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0) {
				continue;
			}
			// Each command is echoed with "> " so the output reads as a transcript of input and
			// results.
			Console.WriteLine("> " + line);
			if (line == "quit") {
				break;
			}
			Command(line);
		}
		// PlayerPrefs are saved on every way out of the loop, inside Run so a failing save still
		// prints "quit".
		Run(PlayerPrefs.Save);
		Console.WriteLine("quit");
		return 0;
	}

	static void Command(string line)
	{
		// The command is the text before the first space, and the rest, trimmed, is its argument.
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp);
		string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		float num;
		switch (cmd) {
		case "frames":
			if (int.TryParse(arg, out int n)) {
				Frames(n);
				return;
			}
			// A bad argument breaks out of the switch and falls through to the usage line.
			break;
		case "wait":
			if (Num(arg, out num)) {
				// Seconds become frames at 60 per second, rounded. For example, 0.5 gives 30
				// frames and 1.26 gives 75.6, which rounds to 76.
				Frames((int)Math.Round(num * 60));
				return;
			}
			break;
		case "tilt":
			if (Num(arg, out num)) {
				Vector3 a = Input.acceleration;
				// Only the x tilt changes, while y and z keep their last values.
				Input.acceleration = new Vector3(num, a.y, a.z);
				return;
			}
			break;
		case "touch":
			if (Num(arg, out num)) {
				// Touch sets only the x of the mouse position; y is always 0.
				Input.mousePosition = new Vector3(num, 0, 0);
				return;
			}
			break;
		case "back":
			// Escape is pressed and then one frame runs, so the game can see the key.
			EngineHost.KeyDown(KeyCode.Escape);
			Frames(1);
			return;
		case "pause":
		case "resume":
			// Frames checks the paused flag, so after "pause" the following Frames(1) runs
			// nothing. After "resume" it runs one frame.
			Run(() => EngineHost.ApplicationPause(cmd == "pause"));
			paused = cmd == "pause";
			Frames(1);
			return;
		case "look":
			// EngineHost.RunStarts runs before the screen is read, just as it does before any tap.
			Run(EngineHost.RunStarts);
			Look.Print();
			return;
		case "tap":
			// A frame runs only after a tap was found and called, even if the handler threw.
			if (Tap(arg)) {
				Frames(1);
			}
			return;
		}
		Console.WriteLine("error: commands are: frames N | wait S | tap NAME | tap Type.Method [arg] [@Object] | tilt X | touch X | back | pause | resume | look | quit");
	}

	static bool Num(string s, out float v)
	{
		return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v);
	}

	// A backgrounded app gets no frames until resume.
	static bool paused;

	static void Frames(int n)
	{
		// The loop stops early on quit or pause. A count of zero or less runs no frame.
		for (int i = 0; i < n && !EngineHost.QuitRequested && !paused; i++) {
			Run(EngineHost.Frame);
		}
	}

	// Runs engine or game code; what it throws is printed and the host goes on.
	static void Run(Action a)
	{
		try {
			a();
		}
		catch (Exception e) {
			// Reflection calls wrap what they throw, so the inner exception is unwrapped to show
			// the game's own error.
			while (e is TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message);
			// Only the first line of the stack trace is printed, the frame where the exception was
			// thrown.
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			if (at != null) {
				Console.WriteLine("  " + at);
			}
		}
	}

	// "Type.Method [arg] [@Object]": calls the handler a scene button would, on the active component of that type.
	static bool Tap(string spec)
	{
		string objName = null;
		// The last " @" splits off the object name, as in "PlayController.BunZapperTapped
		// @Canvas".
		int at = spec.LastIndexOf(" @", StringComparison.Ordinal);
		if (at >= 0) {
			objName = spec.Substring(at + 2).Trim();
			spec = spec.Substring(0, at).Trim();
		}
		int sp = spec.IndexOf(' ');
		string target = sp < 0 ? spec : spec.Substring(0, sp);
		string arg = sp < 0 ? null : spec.Substring(sp + 1).Trim();
		int dot = target.LastIndexOf('.');
		// A name with no dot, with a dot first, or with any "/" is treated as a button name or
		// path instead, for example "OrderStart/PlayButton".
		if (dot <= 0 || spec.Contains('/')) {
			return TapButton(spec);
		}
		// The type is the first Component in the game's assembly or in UnityEngine.UI whose short
		// or full name matches.
		string typeName = target.Substring(0, dot), member = target.Substring(dot + 1);
		// The game's scripts and the engine's UI (a Button's onClick); never a plug-in stand-in.
		Type type = new[] { typeof(AppController).Assembly, typeof(GameObject).Assembly }
			.SelectMany(a => a.GetTypes())
			.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.Assembly == typeof(AppController).Assembly || t.Namespace == "UnityEngine.UI")
				&& (t.Name == typeName || t.FullName == typeName));
		if (type == null) {
			Console.WriteLine("error: no component type " + typeName);
			return false;
		}
		Run(EngineHost.RunStarts);
		// Only components on active objects count, and a Behaviour must also be enabled. Other
		// components always count.
		var found = Look.Walk().SelectMany(p => p.go.GetComponents<Component>())
			.Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)).ToList();
		if (objName != null) {
			found = found.Where(c => c.gameObject.name == objName).ToList();
		}
		if (found.Count == 0) {
			Console.WriteLine("error: no active " + typeName + (objName != null ? " on " + objName : ""));
			return false;
		}
		// When more than one component matches, no call is made; the names listed are the ones to
		// pass with @Object.
		if (found.Count > 1) {
			Console.WriteLine("error: " + found.Count + " active " + typeName + ", name one with @Object: " + string.Join(", ", found.Select(c => c.gameObject.name)));
			return false;
		}
		Component comp = found[0];
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// The first overload named member is picked that can take the number of arguments given.
		// With one argument, it needs at least one parameter and at most one required.
		MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == member
			&& x.GetParameters().Count(p => !p.IsOptional) <= (arg == null ? 0 : 1) && x.GetParameters().Length >= (arg == null ? 0 : 1));
		object[] values = null;
		Action call;
		if (m != null) {
			var ps = m.GetParameters();
			values = new object[ps.Length];
			try {
				for (int i = 0; i < ps.Length; i++) {
					// Only the first parameter takes the argument, and every other parameter takes
					// its default. With no argument, every parameter is optional here.
					values[i] = i == 0 && arg != null ? Convert(arg, ps[i].ParameterType) : ps[i].DefaultValue;
				}
			}
			catch (Exception) {
				Console.WriteLine("error: " + arg + " is not a " + ps[0].ParameterType.Name);
				return false;
			}
			call = () => m.Invoke(comp, values);
		}
		else {
			// A UnityEvent member, e.g. Button.onClick: invoke its listeners.
			object ev = type.GetProperty(member, flags)?.GetValue(comp) ?? type.GetField(member, flags)?.GetValue(comp);
			// Only a parameterless Invoke is used, so an event whose listeners take arguments is
			// not found.
			MethodInfo inv = ev?.GetType().GetMethod("Invoke", Type.EmptyTypes);
			if (inv == null) {
				Console.WriteLine("error: " + typeName + " has no method " + member + (arg == null ? " without an argument" : " with one argument"));
				return false;
			}
			call = () => inv.Invoke(ev, null);
		}
		// Run catches what the call throws, so true is still returned and the caller runs its
		// frame.
		Run(call);
		return true;
	}

	// "NAME" or a path as look prints it (or its end): clicks that button if a touch reaches it.
	static bool TapButton(string name)
	{
		Run(EngineHost.RunStarts);
		// A name matches an exact path or the end of one. "PlayButton" would match both
		// "Canvas/PlayButton" and "Canvas/OrderStart/PlayButton" if both were tappable.
		var found = Look.Tappable().Where(p => p.path == name || p.path.EndsWith("/" + name)).ToList();
		// Zero matches and several matches are both errors; several matches list their paths so a
		// longer path can be given.
		if (found.Count != 1) {
			Console.WriteLine("error: " + (found.Count == 0 ? "no button " + name + " can be tapped" : found.Count + " buttons " + name + ": " + string.Join(", ", found.Select(p => p.path))));
			return false;
		}
		Run(found[0].b.onClick.Invoke);
		return true;
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		// A GameObject argument is the first active object with that name, or null if there is
		// none.
		if (t == typeof(GameObject)) return Look.Walk().Select(p => p.go).FirstOrDefault(g => g.name == s);
		// Enum names are parsed case-sensitively, and an unknown name throws, which gives the "is
		// not a" error.
		if (t.IsEnum) return Enum.Parse(t, s);
		// Numbers parse with the invariant culture, so "0.5" works for a float parameter in any
		// locale.
		return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
	}
}
