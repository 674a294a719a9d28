// Stand-in for the Unity engine (immediate mode GUI: hit tests and a record of what is drawn, no rendering), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI {
		// A group or scroll view: x, y is where its content origin lies on the screen; clip is the screen area
		// inside it and every enclosing one; cursor is where the next GUILayout control goes, widest is how far
		// right its GUILayout controls reach with their margin, view is which GUILayout scroll view it is.
		internal class Frame {
			public float x, y, cursor, widest;
			public Rect clip;
			public (object, int) view;
		}
		static readonly List<Frame> stack = new List<Frame>();
		static readonly Frame root = new Frame { clip = new Rect(-1e9f, -1e9f, 2e9f, 2e9f) };
		internal static Frame Top { get { return stack.Count > 0 ? stack[stack.Count - 1] : root; } }
		// The size each GUILayout scroll view's content had when it last ended, by the behaviour that draws it
		// and its order among that behaviour's scroll views in one OnGUI call.
		internal static readonly Dictionary<(object, int), Vector2> contentSizes = new Dictionary<(object, int), Vector2>();
		internal static object caller;
		internal static int scrollViews;

		public static Color color = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin chosenSkin, defaultSkin = new GUISkin();
		public static GUISkin skin { get { return chosenSkin ? chosenSkin : defaultSkin; } set { chosenSkin = value; } }

		internal static void Reset() {
			color = Color.white;
			depth = 0;
			matrix = Matrix4x4.identity;
			defaultSkin = new GUISkin();
			contentSizes.Clear();
			BeginCall(null);
		}

		// Unity starts every OnGUI call with the default skin and no open group.
		internal static void BeginCall(object behaviour) {
			chosenSkin = null;
			stack.Clear();
			caller = behaviour;
			scrollViews = 0;
		}

		internal static void Push(Rect r, Vector2 scroll) {
			Frame t = Top;
			float x = t.x + r.x, y = t.y + r.y;
			float xMin = Math.Max(x, t.clip.x), yMin = Math.Max(y, t.clip.y);
			float xMax = Math.Min(x + r.width, t.clip.xMax), yMax = Math.Min(y + r.height, t.clip.yMax);
			stack.Add(new Frame { x = x - scroll.x, y = y - scroll.y, clip = new Rect(xMin, yMin, xMax - xMin, yMax - yMin) });
		}
		internal static void Pop() {
			if (stack.Count > 0) stack.RemoveAt(stack.Count - 1);
		}

		static Rect OnScreen(Rect r) { return new Rect(r.x + Top.x, r.y + Top.y, r.width, r.height); }
		static bool Hit(Rect r) { return OnScreen(r).Contains(EngineLoop.mouse) && Top.clip.Contains(EngineLoop.mouse); }

		static void Record(string kind, Rect r, string text, string style, Texture texture) {
			if (EngineLoop.building == null || Event.current.type != EventType.Repaint) return;
			EngineLoop.building.Add(new EngineLoop.DrawnItem { kind = kind, rect = OnScreen(r), text = text ?? "", style = style ?? "", texture = texture ? texture.name : "-", alpha = color.a });
		}

		// Button, Label and Box: recorded in Repaint; true in the MouseUp event when the mouse is on the control.
		internal static bool Control(string kind, Rect r, string text, GUIStyle style) {
			if (style == null) style = skin.GetStyle(kind.ToLowerInvariant());
			bool hit = Hit(r);
			Record(kind, r, text, style.name, hit && style.hover.background ? style.hover.background : style.normal.background);
			return hit && Event.current.type == EventType.MouseUp;
		}

		public static bool Button(Rect position, string text, GUIStyle style = null) { return Control("Button", position, text, style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style = null) { return Control("Button", position, content?.text, style); }
		public static void Label(Rect position, string text, GUIStyle style = null) { Control("Label", position, text, style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style = null) { Control("Label", position, content?.text, style); }
		public static void Box(Rect position, string text, GUIStyle style = null) { Control("Box", position, text, style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style = null) { Control("Box", position, content?.text, style); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0) {
			Record("DrawTexture", position, "", "", image);
		}

		public static void BeginGroup(Rect position) { Push(position, Vector2.zero); }
		public static void BeginGroup(Rect position, string text) { Push(position, Vector2.zero); }
		public static void EndGroup() { Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			Push(position, scrollPosition);
			return scrollPosition;
		}
		public static void EndScrollView() { Pop(); }
	}

	public sealed class GUILayoutOption {
		internal bool isWidth;
		internal float value;
	}

	public static class GUILayout {
		static float Size(GUILayoutOption[] options, bool width) {
			float size = 0;
			foreach (GUILayoutOption o in options) if (o.isWidth == width) size = o.value;
			return size;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { isWidth = true, value = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { isWidth = false, value = height }; }

		// Like Unity, holds the scroll position inside the content: 0 up to the content's size less the view's.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
			var view = (GUI.caller, GUI.scrollViews++);
			GUI.contentSizes.TryGetValue(view, out Vector2 content);
			float width = Size(options, true), height = Size(options, false);
			scrollPosition = new Vector2(Math.Clamp(scrollPosition.x, 0, Math.Max(0, content.x - width)), Math.Clamp(scrollPosition.y, 0, Math.Max(0, content.y - height)));
			GUI.Push(new Rect(0, 0, width, height), scrollPosition);
			GUI.Top.view = view;
			return scrollPosition;
		}
		public static void EndScrollView() {
			GUI.contentSizes[GUI.Top.view] = new Vector2(GUI.Top.widest, GUI.Top.cursor);
			GUI.Pop();
		}

		// Stacks buttons top to bottom: each at x = margin.left, y = previous bottom + margin.top.
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) {
			if (style == null) style = GUI.skin.GetStyle("button");
			GUI.Frame f = GUI.Top;
			Rect r = new Rect(style.margin.left, f.cursor + style.margin.top, Size(options, true), Size(options, false));
			f.cursor = r.yMax;
			f.widest = Math.Max(f.widest, r.xMax + style.margin.right);
			GUILayoutUtility.last = r;
			return GUI.Control("Button", r, text, style);
		}
	}

	public static class GUILayoutUtility {
		internal static Rect last;
		public static Rect GetLastRect() { return last; }
	}

	public static class GUIUtility {
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			float x = pivotPoint.x + GUI.Top.x, y = pivotPoint.y + GUI.Top.y;
			float c = (float)Math.Cos(angle * Mathf.Deg2Rad), s = (float)Math.Sin(angle * Mathf.Deg2Rad);
			// T(pivot) * Rz(angle) * T(-pivot) in one matrix.
			Matrix4x4 m = Matrix4x4.Rows(c, -s, 0, x - c * x + s * y, s, c, 0, y - s * x - c * y, 0, 0, 1, 0, 0, 0, 0, 1);
			GUI.matrix = m * GUI.matrix;
		}
	}

	public class GUISkin : Object {
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUIStyle GetStyle(string styleName) {
			if (!styles.TryGetValue(styleName, out GUIStyle style)) styles[styleName] = style = new GUIStyle { name = styleName };
			return style;
		}
	}

	public class GUIStyle {
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
		public RectOffset margin = new RectOffset();

		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public class GUIStyleState {
		public Texture2D background;
		public Color textColor;
	}

	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) {
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	public class GUIContent {
		public string text = "", tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) {
			this.text = text;
			this.tooltip = tooltip;
		}
	}
}
