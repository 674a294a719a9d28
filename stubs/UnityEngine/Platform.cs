// Stand-in for the Unity engine (Screen, Application, PlayerPrefs, Debug), written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Screen {
		public static int width = 1024, height = 768;
		public static bool fullScreen, showCursor = true;
	}

	public enum RuntimePlatform { LinuxPlayer, Android, WindowsPlayer, OSXPlayer }

	public static class Application {
		/// <summary>
		/// Always LinuxPlayer, whatever the machine, unlike Unity, which reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void Quit() { EngineLoop.quitRequested = true; }

		// PUZZLE_SAVE_DIR when set, else ~/.local/share/picture-puzzle; made if missing.
		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("PUZZLE_SAVE_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/picture-puzzle");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Kept in <persistentDataPath>/prefs.txt, one "key<TAB>value" a line, written after every change.
	public static class PlayerPrefs {
		static SortedDictionary<string, string> values;
		static string loadedFrom;

		internal static void Forget() { values = null; }

		static SortedDictionary<string, string> Values {
			get {
				string dir = Application.persistentDataPath;
				if (values != null && dir == loadedFrom) return values;
				values = new SortedDictionary<string, string>(StringComparer.Ordinal);
				loadedFrom = dir;
				string file = Path.Combine(dir, "prefs.txt");
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						int tab = line.IndexOf('\t');
						if (tab >= 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		public static void Save() {
			var lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
			File.WriteAllLines(Path.Combine(loadedFrom, "prefs.txt"), lines);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		public static void SetString(string key, string value) {
			Values[key] = value ?? "";
			// Each set writes the file at once, unlike Unity, which writes PlayerPrefs to disk
			// only on Save or when the application quits.
			Save();
		}
		public static string GetString(string key, string defaultValue = "") {
			return Values.TryGetValue(key, out string v) ? v : defaultValue;
		}
		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) {
			return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) {
			if (Values.Remove(key)) Save();
		}
	}
}
