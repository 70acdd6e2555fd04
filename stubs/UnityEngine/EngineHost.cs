// Stand-in for the Unity player itself: the API the host and tests use to build scenes and run frames, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string dataPath;
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static Action<string> SceneBuilder;
		public static List<string> SceneNames = new List<string>();
		public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		public static bool QuitRequested;
		public static string CurrentScene;

		// live scene state
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Animator> animators = new List<Animator>();
		internal static List<LayoutGroup> layouts = new List<LayoutGroup>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static string pendingScene;
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		internal static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
		internal static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
		internal static int hiddenMode, deferAwake;
		internal static Camera mainCamera;
		static long seqCounter;
		static double now, fixedNow;
		static bool firstFrameDone;
		static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		static EngineHost() { Reset(); }

		/// <summary>Application.persistentDataPath; setting it (re)loads PlayerPrefs from DataPath/playerprefs.json.</summary>
		public static string DataPath { get { return dataPath; } set { dataPath = value; PlayerPrefs.Load(); } }

		/// <summary>Resources.Load(path) gives a prefab object outside the scene; Instantiate of it calls the factory again.</summary>
		public static void RegisterPrefab(string resourcePath, Func<GameObject> factory)
		{
			prefabs[resourcePath] = factory;
			prefabCache.Remove(resourcePath);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
			mainCamera.orthographicSize = height / 2f;
			mainCamera.transform.position = new Vector3(width / 2f, height / 2f, -10);
		}

		/// <summary>Loads a scene now: destroys the old scene's objects (not DontDestroyOnLoad ones), then calls SceneBuilder.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject go in RootObjects().ToList()) if (!go.dontDestroy) DestroyGameObject(go);
			CurrentScene = name;
			Build(() => { SceneBuilder?.Invoke(name); return null; });
		}

		/// <summary>One frame of 1/60 s; while a web request is in flight, frames keep real time, as on a device.</summary>
		public static void Frame()
		{
			if (coroutines.Exists(c => !c.done && c.wait is WWW w && !w.isDone)) System.Threading.Thread.Sleep(16);
			Time.frameCount++;
			// Game time always advances exactly 1/60 s per Frame, however long the frame really
			// took; the Unity player instead measures deltaTime from real elapsed time.
			now += 1.0 / 60;
			Time.deltaTime = 1f / 60;
			keysNow = keysNext;
			keysNext = new HashSet<KeyCode>();
			RunStarts();
			double fdt = Time.fixedDeltaTime;
			while (fixedNow + fdt <= now + 1e-9)
			{
				fixedNow += fdt;
				Time.deltaTime = (float)fdt;
				foreach (MonoBehaviour b in Sorted()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "FixedUpdate");
			}
			Time.deltaTime = 1f / 60;
			// The frame loop sends only FixedUpdate and Update here and never LateUpdate, which
			// Unity calls after animation each frame; OnEnable and OnDisable are never sent
			// either.
			foreach (MonoBehaviour b in Sorted()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
			Resume(false);
			foreach (Animator a in animators.ToArray()) if (a.started && !a.destroyed && a.isActiveAndEnabled) a.Tick(Time.deltaTime);
			// Every enabled LayoutGroup lays out again on every frame, whereas Unity rebuilds only
			// layouts that have been marked dirty.
			foreach (LayoutGroup g in layouts.ToArray()) if (!g.destroyed && g.isActiveAndEnabled) g.Layout();
			Resume(true);
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) Object.DestroyImmediate(o);
			}
			if (pendingScene != null) LoadScene(pendingScene);
			keysNow.Clear();
			if (!firstFrameDone)
			{
				firstFrameDone = true;
				if (Screen.orient == ScreenOrientation.Unknown)
					Screen.orient = Screen.height > Screen.width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
			}
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Seconds(float s) { Frames((int)Math.Ceiling(s * 60 - 1e-4)); }

		/// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
		public static void KeyDown(KeyCode k) { keysNext.Add(k); }

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				MethodInfo m = FindMethod(b.GetType(), "OnApplicationPause", 1);
				if (m != null && !b.destroyed) Call(b, m, new object[] { paused });
			}
		}

		/// <summary>Live root objects in creation order (the scene and DontDestroyOnLoad).</summary>
		public static IEnumerable<GameObject> RootObjects()
		{
			return objects.Where(o => !o.destroyed && o.transform.parentT == null);
		}

		/// <summary>Destroys everything and clears pending work, registrations and settings; only the paths stay.</summary>
		public static void Reset()
		{
			if (objects.Count > 0) foreach (GameObject go in RootObjects().ToList()) DestroyGameObject(go);
			objects.Clear(); behaviours.Clear(); animators.Clear(); layouts.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			keysNow.Clear(); keysNext.Clear(); prefabs.Clear(); prefabCache.Clear(); resourceCache.Clear();
			SceneNames = new List<string>(); ExecutionOrder = new Dictionary<Type, int>();
			SceneBuilder = null; pendingScene = null; CurrentScene = null; QuitRequested = false;
			hiddenMode = deferAwake = 0;
			seqCounter = 0; now = fixedNow = 0; firstFrameDone = false;
			Time.frameCount = 0; Time.deltaTime = 1f / 60; Time.fixedDeltaTime = 0.02f;
			Application.targetFrameRate = -1;
			Input.acceleration = Vector3.zero; Input.mousePosition = Vector3.zero;
			Screen.orient = ScreenOrientation.Unknown; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = true;
			hiddenMode++;
			mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
			hiddenMode--;
			SetScreen(640, 1136);
			PlayerPrefs.Load();
		}

		// ---- internals used by the object model ----

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.seq = ++seqCounter;
				behaviours.Add(mb);
				if (c is LayoutGroup g) layouts.Add(g);
				if (deferAwake == 0 && mb.gameObject.activeInHierarchy) DoAwake(mb);
			}
			else if (c is Animator a) animators.Add(a);
		}

		internal static void Unregister(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				if (c is LayoutGroup g) layouts.Remove(g);
				foreach (Coroutine co in coroutines.ToArray()) if (co.owner == (object)mb) Finish(co);
			}
			else if (c is Animator a) animators.Remove(a);
		}

		/// <summary>Runs f with Awake calls held back, then wakes every active behaviour not yet awake (as a scene load or Instantiate does).</summary>
		internal static GameObject Build(Func<GameObject> f)
		{
			deferAwake++;
			try { return f(); }
			finally { if (--deferAwake == 0) HierarchyChanged(); }
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (prefabCache.TryGetValue(path, out GameObject go) && go) return go;
			hiddenMode++;
			try { go = prefabs[path](); }
			finally { hiddenMode--; }
			go.prefabPath = path;
			prefabCache[path] = go;
			return go;
		}

		/// <summary>After activation or reparenting: Awake for newly active behaviours, and coroutines of inactive ones stop.</summary>
		internal static void HierarchyChanged()
		{
			foreach (Coroutine co in coroutines.ToArray()) if (!co.owner.gameObject.activeInHierarchy) Finish(co);
			if (deferAwake > 0) return;
			foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) DoAwake(b);
		}

		static void DoAwake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			foreach (Transform ch in go.transform.children.ToArray()) DestroyGameObject(ch.gameObject);
			Transform t = go.transform;
			if (t.parentT != null) t.parentT.children.Remove(t);
			t.parentT = null;
			foreach (Component c in go.components) Unregister(c);
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static void DestroyComponent(Component c)
		{
			// Destroying a Transform is silently ignored in this stub, whereas Unity logs an error
			// telling the caller to destroy the GameObject instead.
			if (c is Transform) return;
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			c.gameObject.components.Remove(c);
			Unregister(c);
		}

		static List<MonoBehaviour> Sorted()
		{
			return behaviours.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.seq).ToList();
		}

		/// <summary>Pending Start() calls; the host runs them before a tap, as input is handled in a frame after them.</summary>
		public static void RunStarts()
		{
			while (true)
			{
				bool any = false;
				foreach (Animator a in animators.ToArray())
				{
					if (a.started || a.destroyed || !a.isActiveAndEnabled) continue;
					a.started = true;
					if (a.DefaultState != null && a.CurrentState == null) a.Enter(a.DefaultState);
				}
				foreach (MonoBehaviour b in Sorted())
				{
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = any = true;
					Call(b, "Start");
				}
				if (!any) return;
			}
		}

		// ---- coroutines ----

		internal static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { Finish(co); return; }
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				Finish(co);
				return;
			}
			object y = co.routine.Current;
			co.wait = y;
			co.frame = Time.frameCount;
			if (y is WaitForSeconds ws) co.until = now + ws.seconds;
			else if (y is IEnumerator nested) co.wait = co.owner.StartCoroutine(nested);
		}

		internal static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame)
				{
					if (co.frame >= Time.frameCount) continue;
					bool ready = co.wait is WaitForSeconds ? now >= co.until - 1e-6
						: co.wait is WWW w ? w.isDone
						: co.wait is Coroutine c ? c.done
						: true;
					if (!ready) continue;
				}
				Step(co);
			}
		}

		// ---- Unity messages by reflection ----

		/// <summary>A method by name on the type or its bases, private or public; paramCount -1 takes 0 or 1 parameters.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethod && (paramCount < 0 ? n <= 1 : n == paramCount)) { found = m; break; }
				}
				if (found != null) break;
			}
			return methodCache[key] = found;
		}

		static void Call(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if (m == null) return;
			if (message == "Start" && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				IEnumerator e = null;
				Call(b, m, null, r => e = r as IEnumerator);
				if (e != null) b.StartCoroutine(e);
			}
			else Call(b, m, null);
		}

		/// <summary>Exceptions thrown by script code are logged (as Unity does) and the frame goes on.</summary>
		internal static void Call(MonoBehaviour b, MethodInfo m, object[] args, Action<object> result = null)
		{
			try
			{
				object r = m.Invoke(b, args);
				result?.Invoke(r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}
	}
}
