// Stand-in for UnityScript's Array (UnityScript.Lang.Array), written for this project.
using System;
using System.Collections.Generic;

namespace UnityScript.Lang {
	public class Array {
		readonly List<object> items = new List<object>();

		public Array() { }
		public Array(int length) {
			for (int i = 0; i < length; i++) items.Add(null);
		}

		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public int length { get { return items.Count; } }

		public int Push(object value) {
			items.Add(value);
			return items.Count;
		}

		public System.Array ToBuiltin(Type type) {
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}
	}
}
