// Replacement of the outside script EasySave, written for this project: strings kept as <key>.txt files.
using System.IO;
using UnityEngine;

public static class EasySave {
	public static string windowsDataPath { get { return Application.persistentDataPath; } }

	public static void saveString(string value, string key) {
		File.WriteAllText(Path.Combine(windowsDataPath, key + ".txt"), value ?? "");
	}

	public static string loadString(string key) {
		string file = Path.Combine(windowsDataPath, key + ".txt");
		return File.Exists(file) ? File.ReadAllText(file) : null;
	}
}
