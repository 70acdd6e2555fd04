// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform (plain, no renderer).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objName; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objName = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		/// <summary>Deferred to the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj && !EngineHost.pendingDestroy.Contains(obj)) EngineHost.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) EngineHost.DestroyGameObject(go);
			else if (obj is Component c) EngineHost.DestroyComponent(c);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			Transform t = go.transform;
			while (t.parentT != null) t = t.parentT;
			t.gameObject.dontDestroy = true;
		}

		/// <summary>Only prefabs given by Resources.Load (or their components) can be copied: the registered factory builds a fresh copy.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Unity can copy any object and carries over its current field values, but this stub
			// builds the copy by calling the registered factory again, so changes made to the
			// prefab or to an instance after loading do not reach the clone.
			if (src == null || src.prefabPath == null) throw new NotSupportedException("Instantiate: only prefabs from Resources.Load are supported");
			GameObject copy = EngineHost.Build(EngineHost.prefabs[src.prefabPath]);
			copy.name = src.name + "(Clone)";
			return original is Component c ? copy.GetComponent(c.GetType()) : copy;
		}

	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool hidden, dontDestroy, active = true;
		internal string prefabPath;
		Transform tr;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			hidden = EngineHost.hiddenMode > 0;
			if (!hidden) EngineHost.objects.Add(this);
			tr = new Transform();
			Attach(tr);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == active) return;
			// Unity sends OnEnable or OnDisable to the object's behaviours when the active flag
			// changes; this stub sends neither and only runs HierarchyChanged, which wakes newly
			// active behaviours and stops coroutines on inactive ones.
			active = value;
			EngineHost.HierarchyChanged();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { rc.m_Type0 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(tr)) return tr;
				Transform nt = (Transform)Activator.CreateInstance(type, true);
				tr.MoveTo(nt);
				components[components.IndexOf(tr)] = nt;
				tr = nt;
				return nt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (!hidden) EngineHost.Register(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T t) list.Add(t);
			foreach (Transform ch in tr.children) ch.gameObject.Collect(list, includeInactive);
		}

		/// <summary>Like Unity: only components on active objects are found.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>Calls the method (private or public) on every MonoBehaviour of this object that has it.</summary>
		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				var m = EngineHost.FindMethod(c.GetType(), methodName, -1);
				if (m == null) continue;
				found = true;
				EngineHost.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// In this stub, enabled is a plain flag, so setting it never sends OnEnable or OnDisable,
		/// unlike Unity's Behaviour.enabled.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal long seq;
		internal bool awoken, started;

		/// <summary>Runs the routine to its first yield at once; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(co);
			EngineHost.Step(co);
			return co;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	/// <summary>World position = parent.position + parent.lossyScale * localPosition; rotations do not compose.</summary>
	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		Vector3 localScl = Vector3.one;
		Quaternion rot = Quaternion.identity;

		public virtual Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Quaternion rotation { get { return rot; } set { rot = value; } }
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

		public virtual Vector3 position
		{
			get { return parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos); }
			set { localPos = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale); }
		}

		internal static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			Vector3 wp = position, ws = lossyScale;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				localScl = p == null ? ws : Div(ws, p.lossyScale);
				position = wp;
			}
			EngineHost.HierarchyChanged();
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An out-of-range index throws the List's ArgumentOutOfRangeException in this stub,
		/// whereas Unity throws a UnityException for a child that is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public void Rotate(Vector3 eulers) { rot = rot * Quaternion.Euler(eulers); }

		internal void MoveTo(Transform t)
		{
			t.gameObject = gameObject;
			t.localPos = localPos;
			t.localScl = localScl;
			t.rot = rot;
			t.parentT = parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
			t.children = children;
			foreach (Transform ch in children) ch.parentT = t;
			children = new List<Transform>();
			parentT = null;
			destroyed = true;
		}
	}

	/// <summary>
	/// Rects are in screen pixels. A RectTransform without a RectTransform parent is a canvas covering the screen.
	/// Scale is not applied to rects.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}

		internal Rect WorldRect
		{
			get
			{
				if (!(parentT is RectTransform prt)) return new Rect(0, 0, Screen.width, Screen.height);
				Rect p = prt.WorldRect;
				float w = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
				float h = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				float px = p.x + p.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x) + anchoredPosition.x;
				float py = p.y + p.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y) + anchoredPosition.y;
				return new Rect(px - w * pivot.x, py - h * pivot.y, w, h);
			}
		}

		/// <summary>Local rect, relative to the pivot, as in Unity.</summary>
		public Rect rect { get { Rect r = WorldRect; return new Rect(-r.width * pivot.x, -r.height * pivot.y, r.width, r.height); } }

		/// <summary>The centre of the world rect; setting it moves anchoredPosition (a canvas does not move).</summary>
		public override Vector3 position
		{
			// Unity's RectTransform.position is the world position of the pivot, but this stub
			// gives the rect's centre, so the two differ whenever pivot is not (0.5, 0.5);
			// localPosition below inherits the same difference.
			get { Vector2 c = WorldRect.center; return new Vector3(c.x, c.y, (parentT == null ? 0 : parentT.position.z) + localPos.z); }
			set
			{
				if (!(parentT is RectTransform)) return;
				Vector2 c = WorldRect.center;
				anchoredPosition += new Vector2(value.x - c.x, value.y - c.y);
			}
		}

		public override Vector3 localPosition
		{
			get { return parentT == null ? position : position - parentT.position; }
			set { if (parentT != null) position = parentT.position + value; }
		}

		/// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = WorldRect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
		}
	}
}
