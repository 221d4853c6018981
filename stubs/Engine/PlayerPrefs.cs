// Stand-in for Unity's engine (PlayerPrefs), written for this project; not Unity's code.
// Kept in <Application.persistentDataPath>/PlayerPrefs.json, written on every change; re-read when the path changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> D
		{
			get
			{
				string f = FilePath;
				if (prefs == null || loadedFrom != f)
				{
					prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : null;
					prefs ??= new Dictionary<string, string>();
					loadedFrom = f;
				}
				return prefs;
			}
		}

		static string Get(string key, char kind) { return D.TryGetValue(key, out string v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null; }
		static void Set(string key, char kind, string value) { D[key] = kind + ":" + value; Save(); }

		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(D)); }

		internal static void Reload() { prefs = null; loadedFrom = null; }
	}
}
