// Stand-in for UnityEngine.PlayerPrefs: keys kept in a JSON file (playerprefs.json) under EngineLoop.DataFolder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_Values;

		private static string FilePath
		{
			get { return Path.Combine(EngineLoop.DataFolder, "playerprefs.json"); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			// Every SetString and DeleteKey rewrites the whole file at once, whereas Unity keeps
			// changes in memory until Save is called or the application quits.
			Save();
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(EngineLoop.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		// Forgets the cached keys so that a changed DataFolder is read afresh.
		internal static void Reload()
		{
			s_Values = null;
		}
	}
}
