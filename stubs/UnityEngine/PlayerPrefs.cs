// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in a JSON file (env PLAYERPREFS_FILE, default playerprefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every preference in one JSON file, read on first use and rewritten in full on each Set
	/// and Delete, whereas Unity holds changes in memory until Save or application quit.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string path;

		internal static void HostReset() { store = null; path = null; }

		static Store S
		{
			get
			{
				if (store == null)
				{
					path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
					if (string.IsNullOrEmpty(path)) path = "playerprefs.json";
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		static void Write() { File.WriteAllText(path, JsonSerializer.Serialize(store)); }

		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Write(); }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; Write(); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Write(); }
		public static void DeleteAll() { S.ints.Clear(); store.floats.Clear(); store.strings.Clear(); Write(); }
	}
}
