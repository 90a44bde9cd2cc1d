// Stand-in for UnityEngine.PlayerPrefs: keys kept in a JSON file (BRIVOMEX_PREFS, default <persistentDataPath>/PlayerPrefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string file
		{
			get
			{
				string _path = Environment.GetEnvironmentVariable("BRIVOMEX_PREFS");
				return string.IsNullOrEmpty(_path) ? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json") : _path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
				return values;
			}
		}

		/// <summary>Drops the keys in memory; the next read loads the file again (a restart of the game).</summary>
		internal static void Reload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = (long)value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object _v; return Values.TryGetValue(key, out _v) && _v is long _l ? (int)_l : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object _v; return Values.TryGetValue(key, out _v) && _v is string _s ? _s : defaultValue; }

		/// <summary>
		/// Keys reach the file only through this call; Unity also writes them when the application
		/// quits.
		/// </summary>
		public static void Save()
		{
			string _dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(_dir);
			File.WriteAllText(file, JsonConvert.SerializeObject(Values));
		}
	}
}
