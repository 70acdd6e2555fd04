// Stand-in for Unity UI (UnityEngine.UI, .Events, .EventSystems): Text, Image, Button, Slider, ScrollRect, GridLayoutGroup, CanvasScaler, UnityEvent; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Image : Graphic
	{
		Sprite overrideSpr;
		public Sprite sprite { get; set; }
		/// <summary>Reads back the override if set, else the sprite (as Unity).</summary>
		public Sprite overrideSprite { get { return overrideSpr != null ? overrideSpr : sprite; } set { overrideSpr = value; } }
	}

	public class Selectable : UIBehaviour
	{
		Image img;
		/// <summary>Defaults to the Image on the same object.</summary>
		public Image image { get { return img != null ? img : GetComponent<Image>(); } set { img = value; } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float val;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; } = 0;
		public float maxValue { get; set; } = 1;

		/// <summary>Clamped to minValue..maxValue; a changed value invokes onValueChanged.</summary>
		public float value
		{
			get { return val; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == val) return;
				val = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		/// <summary>
		/// Only stored in this stub: nothing moves the content or slows the velocity, unlike
		/// Unity's ScrollRect, which applies it with inertia.
		/// </summary>
		public Vector2 velocity { get; set; }
	}

	public class RectOffset
	{
		public int left, right, top;
		public int horizontal { get { return left + right; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
		internal abstract void Layout();
	}

	/// <summary>
	/// Places active RectTransform children in cells from the top-left, row by row, once per frame
	/// before the end-of-frame coroutines (as Unity's canvas rebuild does).
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { FixedColumnCount = 1, FixedRowCount = 2 }
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;

		internal override void Layout()
		{
			List<RectTransform> kids = new List<RectTransform>();
			foreach (Transform t in transform.children) if (t is RectTransform rt && t.gameObject.activeSelf) kids.Add(rt);
			int cols;
			if (constraint == Constraint.FixedColumnCount) cols = constraintCount;
			else if (constraint == Constraint.FixedRowCount) cols = (kids.Count + constraintCount - 1) / Math.Max(1, constraintCount);
			else cols = (int)((((RectTransform)transform).rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x));
			cols = Math.Max(1, cols);
			for (int i = 0; i < kids.Count; i++)
			{
				RectTransform k = kids[i];
				float x = padding.left + (i % cols) * (cellSize.x + spacing.x);
				float y = padding.top + (i / cols) * (cellSize.y + spacing.y);
				k.anchorMin = k.anchorMax = new Vector2(0, 1);
				k.sizeDelta = cellSize;
				k.anchoredPosition = new Vector2(x + cellSize.x * k.pivot.x, -y - cellSize.y * (1 - k.pivot.y));
			}
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		/// <summary>
		/// Only stored here: no canvas is scaled to it, unlike Unity's CanvasScaler.
		/// </summary>
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
