// Stand-in for the anti-cheat toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes). Not the
// toolkit: a store of its own, apart from PlayerPrefs' keys, kept in ObscuredPrefs.txt beside the
// program with no cipher.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static readonly PrefsStore sStore = new PrefsStore("ObscuredPrefs.txt");

		public static int GetInt(string key, int defaultValue = 0) { return sStore.Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return sStore.Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return sStore.Get(key, defaultValue); }
		public static bool GetBool(string key, bool defaultValue = false) { return sStore.Get(key, defaultValue); }
		public static void SetInt(string key, int value) { sStore.Set(key, value); }
		public static void SetFloat(string key, float value) { sStore.Set(key, value); }
		public static void SetString(string key, string value) { sStore.Set(key, value); }
		public static void SetBool(string key, bool value) { sStore.Set(key, value); }
		public static bool HasKey(string key) { return sStore.HasKey(key); }
		public static void DeleteAll() { sStore.DeleteAll(); }
		public static void Save() { sStore.Save(); }
	}
}
