// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int, float and string settings kept in a JSON file under
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Store S {
			get {
				if (store == null) store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}
		internal static void Reset() { store = null; }

		public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		static void Drop(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
		/// <summary>
		/// Writes the file on every set; Unity keeps changes until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Drop(key); S.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Drop(key); S.strings[key] = value; Save(); }
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
		}
	}
}
