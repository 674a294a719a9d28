// Stand-in for the Unity engine (the frame loop that drives the scripts, Time, Input, Event), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
	// The driver: steps frames, moves the mouse, records what the GUI drew.
	public static class EngineLoop {
		// One Button, Label, Box or DrawTexture drawn in a frame's Repaint pass, rect on the screen.
		public class DrawnItem {
			public string kind, text, style, texture;
			public Rect rect;
			public float alpha;

			static string Px(float v) { return ((long)Math.Round(v, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture); }
			public override string ToString() {
				string a = (Math.Round(alpha, 2, MidpointRounding.AwayFromZero) + 0.0).ToString("0.##", CultureInfo.InvariantCulture);
				return kind + " \"" + (text ?? "").Replace("\n", "\\n") + "\" style=" + style + " texture=" + texture
					+ " rect=(" + Px(rect.x) + ", " + Px(rect.y) + ", " + Px(rect.width) + ", " + Px(rect.height) + ") alpha=" + a;
			}
		}

		// A frame's step; it divides none of the game's durations, so a timer never ends exactly on a frame.
		public static float frameTime = 0.049f;
		public static List<DrawnItem> screen = new List<DrawnItem>();
		public static List<Exception> errors = new List<Exception>();
		public static bool quitRequested;

		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static List<DrawnItem> building;
		internal static double now;
		internal static int frame;
		internal static bool atEnd;
		internal static Vector2 mouse, lastMouse;
		internal static bool down, wasDown, downNow, upNow;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void reset() {
			foreach (GameObject g in GameObject.live.ToArray()) Object.Destroy(g);
			GameObject.live.Clear();
			behaviours.Clear();
			routines.Clear();
			now = 0;
			frame = 0;
			mouse = lastMouse = Vector2.zero;
			down = wasDown = downNow = upNow = atEnd = false;
			building = null;
			Event.current = new Event { type = EventType.Repaint };
			GUI.Reset();
			Screen.width = 1024;
			Screen.height = 768;
			Screen.fullScreen = false;
			Screen.showCursor = true;
			quitRequested = false;
			screen = new List<DrawnItem>();
			errors.Clear();
			PlayerPrefs.Forget();
		}

		public static void step() {
			if (quitRequested) return;
			frame++;
			now += frameTime;
			downNow = down && !wasDown;
			upNow = !down && wasDown;
			bool dragged = down && wasDown && (mouse.x != lastMouse.x || mouse.y != lastMouse.y);
			wasDown = down;
			lastMouse = mouse;

			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour b in list)
				if (!b.destroyed && b.enabled && !b.started) {
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in list)
				if (!b.destroyed && b.enabled && b.started) Call(b, "Update");
			Resume();

			// No Layout event is sent before these passes, unlike Unity, which calls OnGUI with a
			// Layout event ahead of each other event.
			if (downNow) GuiPass(EventType.MouseDown);
			else if (upNow) GuiPass(EventType.MouseUp);
			else if (dragged) GuiPass(EventType.MouseDrag);
			building = new List<DrawnItem>();
			GuiPass(EventType.Repaint);
			screen = building;
			building = null;
			Event.current = new Event { type = EventType.Repaint };

			atEnd = true;
			Resume();
			atEnd = false;
		}

		public static void press(float x, float y) {
			mouse = new Vector2(x, y);
			down = true;
		}
		public static void move(float x, float y) { mouse = new Vector2(x, y); }
		public static void release() { down = false; }

		public static void wait(float seconds) {
			double until = now + seconds - 1e-6;
			while (now < until && !quitRequested) step();
		}

		static void GuiPass(EventType type) {
			Event.current = new Event { type = type };
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.enabled && b.started && Find(b.GetType(), "OnGUI") != null) {
					GUI.BeginCall(b);
					Call(b, "OnGUI");
				}
			GUI.BeginCall(null);
		}

		static MethodInfo Find(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}

		// Runs a callback (Awake, Start, Update, OnGUI) if the object has one.
		internal static void Call(Component c, string name) {
			MethodInfo m = c is MonoBehaviour ? Find(c.GetType(), name) : null;
			if (m == null) return;
			try {
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
			} catch (Exception e) {
				Report(e);
			}
		}

		static void Report(Exception e) {
			Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message);
			int shown = 0;
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
				if (shown < 4 && !line.Contains("System.Reflection.") && !line.Contains("InvokeStub_")) {
					shown++;
					Console.Error.WriteLine(line.TrimEnd());
				}
			errors.Add(e);
		}

		// Runs a coroutine to its next yield and notes what it waits for.
		internal static void Advance(Coroutine c) {
			try {
				c.done = !c.routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				c.done = true;
			}
			if (c.done) return;
			c.wait = c.routine.Current;
			c.frame = frame;
			c.time = now;
			c.atEnd = atEnd;
		}

		static void Resume() {
			foreach (Coroutine c in routines.ToArray()) {
				if (c.owner.destroyed) c.done = true;
				if (c.done) continue;
				// Yielding a Coroutine, or any yield instruction other than these two, only waits
				// one frame here, unlike Unity, where yielding a Coroutine waits until that
				// coroutine has finished.
				bool due;
				if (c.wait is WaitForEndOfFrame) due = atEnd && (c.frame < frame || !c.atEnd);
				else if (atEnd || c.frame >= frame) due = false;
				else if (c.wait is WaitForSeconds w) due = now + 1e-6 >= c.time + w.seconds;
				else due = true;
				if (due) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}
	}

	public static class Time {
		public static float time { get { return (float)EngineLoop.now; } }
		/// <summary>
		/// deltaTime is always the fixed frameTime in this stub, unlike Unity, where it is the time
		/// the last frame actually took.
		/// </summary>
		public static float deltaTime { get { return EngineLoop.frameTime; } }
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static Vector3 mousePosition { get { return new Vector3(EngineLoop.mouse.x, Screen.height - EngineLoop.mouse.y); } }
		/// <summary>
		/// Only the left button (0) is tracked here, so buttons 1 and 2 always read false, unlike
		/// Unity, which also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && EngineLoop.down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineLoop.downNow; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && EngineLoop.upNow; }
		/// <summary>
		/// Always false in this stub, so no key is ever held, unlike Unity, which reports the key's
		/// real state.
		/// </summary>
		public static bool GetKey(KeyCode key) { return false; }
	}

	public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint, Layout }

	public class Event {
		public EventType type;
		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
		// The mouse, top left origin, in the coordinates of the innermost GUI group or scroll view.
		public Vector2 mousePosition { get { return new Vector2(EngineLoop.mouse.x - GUI.Top.x, EngineLoop.mouse.y - GUI.Top.y); } }
	}
}
