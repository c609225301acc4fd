// Stand-in for Unity's PlayerPrefs (not Unity): typed values in playerprefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values are kept as "i:5", "f:0.8", "s:text"; a Get of another type returns the default, as in Unity.
		static Dictionary<string, string> data;
		static string file;

		static Dictionary<string, string> Data
		{
			get
			{
				if (data == null)
				{
					file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
					data = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return data;
			}
		}

		static string Get(string key, char type)
		{
			string v;
			return Data.TryGetValue(key, out v) && v[0] == type ? v.Substring(2) : null;
		}

		static void Set(string key, char type, string value) { Data[key] = type + ":" + value; Save(); }

		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void Save() { string json = JsonSerializer.Serialize(Data); File.WriteAllText(file, json); }

		/// <summary>Called by Host.Reset: forget the values; the next access reads the file in the current folder.</summary>
		internal static void Reload() { data = null; }
	}
}
