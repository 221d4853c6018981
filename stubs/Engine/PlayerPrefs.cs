// Stand-in for Unity's engine (PlayerPrefs), written for this project; not Unity's code.
// Kept in <Application.persistentDataPath>/PlayerPrefs.json, written on every change; re-read when the path changes.
using System.Collections.Generic;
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

		/// <summary>
		/// Each change writes the file at once here, while Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		public static void SetString(string key, string value) { D[key] = value; Save(); }
		public static string GetString(string key) { return D.TryGetValue(key, out string v) ? v : ""; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(D)); }

		internal static void Reload() { prefs = null; loadedFrom = null; }
	}
}
