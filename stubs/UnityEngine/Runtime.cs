// Stand-in for the Unity engine's runtime services and plain components: Debug, Time, Application, Screen, Input, PlayerPrefs, Camera, Animator, CanvasGroup, TextMesh, SpriteRenderer, Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>One line per message to stdout.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + (message == null ? "Null" : message.ToString())); }
	}

	public static class Time
	{
		/// <summary>1/60 in a frame; fixedDeltaTime inside FixedUpdate.</summary>
		public static float deltaTime { get; internal set; } = 1f / 60;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public sealed class AsyncOperation : YieldInstruction { }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the player is
		/// running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsPath; } }
		public static int loadedLevel { get { return EngineHost.SceneNames.IndexOf(EngineHost.CurrentScene); } }

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			if (EngineHost.SceneNames.Count > 0 && !EngineHost.SceneNames.Contains(name))
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else EngineHost.pendingScene = name;
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= EngineHost.SceneNames.Count) Debug.LogError("Scene index " + index + " is not in the build settings");
			else EngineHost.pendingScene = EngineHost.SceneNames[index];
		}

		/// <summary>
		/// The returned operation has no progress or completion state here, unlike Unity's; the
		/// load still waits for the end of the frame, as LoadLevel does.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { LoadLevel(levelName); return new AsyncOperation(); }
		/// <summary>
		/// Only logs the URL in this stub, unlike Unity, which opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[open url] " + url); }
		public static void Quit() { Debug.Log("[quit]"); EngineHost.QuitRequested = true; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		internal static ScreenOrientation orient;
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
		public static int sleepTimeout { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }

		/// <summary>Unknown until the end of the first frame. Setting a portrait value on a landscape screen (or the reverse) swaps width and height.</summary>
		public static ScreenOrientation orientation
		{
			get { return orient; }
			set
			{
				orient = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if ((portrait && width > height) || (landscape && height > width)) EngineHost.SetScreen(height, width);
			}
		}
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		/// <summary>True during the frame after EngineHost.KeyDown(key).</summary>
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysNow.Contains(key); }
	}

	/// <summary>Kept in EngineHost.DataPath/playerprefs.json, written on every Set, Delete and Save.</summary>
	public static class PlayerPrefs
	{
		internal class Data
		{
			public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
		}

		static Data data = new Data();

		static string FilePath { get { return EngineHost.DataPath == null ? null : Path.Combine(EngineHost.DataPath, "playerprefs.json"); } }

		internal static void Load()
		{
			string f = FilePath;
			data = f != null && File.Exists(f) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(f)) : new Data();
		}

		public static void Save()
		{
			string f = FilePath;
			if (f == null) return;
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllText(f, JsonSerializer.Serialize(data));
		}

		static void Set<T>(Dictionary<string, T> d, string key, T value)
		{
			data.Int.Remove(key);
			data.Float.Remove(key);
			data.String.Remove(key);
			d[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return data.Int.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return data.String.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(data.Int, key, value); }
		public static void SetString(string key, string value) { Set(data.String, key, value); }
		public static bool HasKey(string key) { return data.Int.ContainsKey(key) || data.Float.ContainsKey(key) || data.String.ContainsKey(key); }
		public static void DeleteKey(string key) { data.Int.Remove(key); data.Float.Remove(key); data.String.Remove(key); Save(); }
		public static void DeleteAll() { data = new Data(); Save(); }
	}

	/// <summary>
	/// Camera.main is an engine-made orthographic camera whose world units are screen pixels, left edge x = 0,
	/// bottom y = 0; it follows EngineHost.SetScreen.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public static Camera main { get { return EngineHost.mainCamera; } }
		public float orthographicSize { get; set; } = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float PixelUnits { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float u = PixelUnits;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * u, c.y + (position.y - Screen.height / 2f) * u, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float u = PixelUnits;
			return new Vector3(Screen.width / 2f + (position.x - c.x) / u, Screen.height / 2f + (position.y - c.y) / u, position.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	/// <summary>
	/// Entering a state applies its Sets at once; after Length seconds in it, EndMessage is sent to the object.
	/// DefaultState is entered when the Animator starts (with the Start calls), unless a state was entered before.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		/// <summary>What a state's clip would do: objects it shows or hides, and a message sent when it ends.</summary>
		public class AnimatorState
		{
			public List<KeyValuePair<GameObject, bool>> Sets = new List<KeyValuePair<GameObject, bool>>();
			public float Length;
			public string EndMessage;
		}

		public Dictionary<string, AnimatorState> States = new Dictionary<string, AnimatorState>();
		public string DefaultState;
		public string CurrentState { get; private set; }
		internal bool started, ended;
		float stateTime;

		/// <summary>
		/// transitionDuration is ignored here and the state is entered at once, unlike Unity, which
		/// blends into it over that time.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Enter(stateName); }

		internal void Enter(string state)
		{
			started = true;
			CurrentState = state;
			stateTime = 0;
			ended = false;
			if (States.TryGetValue(state, out AnimatorState st))
				foreach (var kv in st.Sets) if (kv.Key) kv.Key.SetActive(kv.Value);
		}

		internal void Tick(float dt)
		{
			if (CurrentState == null || ended || !States.TryGetValue(CurrentState, out AnimatorState st) || st.EndMessage == null) return;
			stateTime += dt;
			if (stateTime < st.Length - 1e-4f) return;
			ended = true;
			gameObject.SendMessage(st.EndMessage);
		}
	}

	public sealed class CanvasGroup : Behaviour { public float alpha { get; set; } = 1; }

	public sealed class TextMesh : Component { public string text { get; set; } = ""; }

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public sealed class SpriteRenderer : Renderer { public Sprite sprite { get; set; } }

	public static class Handheld
	{
		/// <summary>
		/// Only logs in this stub, unlike Unity, which vibrates the device.
		/// </summary>
		public static void Vibrate() { Debug.Log("[vibrate]"); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		/// <summary>
		/// Only logs the value in this stub, unlike Unity, which sets whether the system banner
		/// shows when an achievement completes.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { Debug.Log("[gamecenter] achievement banner " + value); }
	}
}
