// Stand-in for the anti-cheat toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes). Not the
// toolkit: a store of its own, apart from PlayerPrefs' keys, kept in memory with no cipher.
using System.Collections.Generic;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value; }
		public static void SetBool(string key, bool value) { sValues[key] = value; }
		public static bool HasKey(string key) { return sValues.ContainsKey(key); }
		public static void DeleteAll() { sValues.Clear(); }

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return sValues.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}
}
