// Stand-in for the Unity engine (objects, components, coroutines, audio), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// The object is marked destroyed at once and OnDestroy is never called, unlike Unity,
		/// which runs OnDestroy and completes the destruction only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if ((object)obj == null) return;
			obj.destroyed = true;
			if (obj is GameObject g) {
				foreach (Component c in g.components) {
					c.destroyed = true;
					EngineLoop.behaviours.Remove(c as MonoBehaviour);
				}
				GameObject.live.Remove(g);
			} else if (obj is Component c && (object)c.gameObject != null) {
				c.gameObject.components.Remove(c);
				EngineLoop.behaviours.Remove(c as MonoBehaviour);
			}
		}
		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		// Clones a GameObject (or the GameObject of a Component) with its components; references to the
		// original object or its components are pointed at the clones, as Unity does.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Position and rotation are ignored, since this stub has no Transform, whereas Unity
			// places the clone at them.
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			if ((object)source == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = new GameObject(source.name + "(Clone)");
			map[source] = clone;
			foreach (Component c in source.components) {
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = clone;
				clone.components.Add(n);
				if (n is MonoBehaviour m) EngineLoop.behaviours.Add(m);
				map[c] = n;
			}
			foreach (Component c in source.components) CopyFields(c, map[c], map, 0);
			foreach (Component c in clone.components.ToArray()) EngineLoop.Call(c, "Awake");
			return original is Component ? (Object)map[original] : clone;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth) {
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				if (t != typeof(MonoBehaviour))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth) {
			if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
			if (v == null || depth > 10) return v;
			Type t = v.GetType();
			if (Plain(t)) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			if (v is Array a && a.Rank == 1 && Plain(t.GetElementType())) {
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Plain(t.GetGenericArguments()[0])) {
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			return v;
		}

		// A [Serializable] class of the game's own that is not an engine object: Unity copies these by value.
		static bool Plain(Type t) {
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			live.Add(this);
		}

		public Component AddComponent(Type componentType) {
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m) EngineLoop.behaviours.Add(m);
			EngineLoop.Call(c, "Awake");
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public static GameObject Find(string name) { return live.Find(g => g.name == name); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name {
			get { return (object)gameObject != null ? gameObject.name : base.name; }
			set { if ((object)gameObject != null) gameObject.name = value; else base.name = value; }
		}
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { owner = this, routine = routine };
			EngineLoop.routines.Add(c);
			EngineLoop.Advance(c);
			return c;
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double time;
		internal bool atEnd, done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class AudioClip : Object {
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			// Only the name is kept, unlike Unity, whose clip also holds the given sample count,
			// channels and frequency.
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Nothing is heard, and isPlaying stays true until Stop or Pause, unlike Unity, where it
		/// turns false once the clip has played to its end; PlayOneShot likewise plays nothing.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
}
