// Replacement of the outside script EncryptedPlayerPrefs, written for this project: each int is kept in
// PlayerPrefs under its own key as "value:check", and a value whose check does not match is refused.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs {
	const string salt = "picture-puzzle/7c1e9a";

	static string Check(string key, string value) {
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(salt + "\n" + key + "\n" + value));
		return Convert.ToHexString(hash).Substring(0, 16).ToLowerInvariant();
	}

	public static void SetInt(string key, int value) {
		string text = value.ToString(CultureInfo.InvariantCulture);
		PlayerPrefs.SetString(key, text + ":" + Check(key, text));
	}

	public static int GetInt(string key, int defaultValue = 0) {
		string stored = PlayerPrefs.GetString(key, null);
		int colon = stored == null ? -1 : stored.LastIndexOf(':');
		if (colon < 0) return defaultValue;
		string text = stored.Substring(0, colon);
		if (stored.Substring(colon + 1) != Check(key, text)) return defaultValue;
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
	}

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
}
