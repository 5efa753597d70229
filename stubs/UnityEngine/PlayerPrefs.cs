// Stand-in for Unity's PlayerPrefs: values kept in a JSON file (FilePath), so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string filePath = "PlayerPrefs.json";
		static Dictionary<string, object> values;

		public static string FilePath { get { return filePath; } set { filePath = value; values = null; } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(filePath)) return values;
				using (var doc = JsonDocument.Parse(File.ReadAllText(filePath)))
				{
					foreach (var kind in doc.RootElement.EnumerateObject())
						foreach (var p in kind.Value.EnumerateObject())
							values[p.Name] = kind.Name == "int" ? p.Value.GetInt32() : kind.Name == "float" ? p.Value.GetSingle() : (object)p.Value.GetString();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

		/// <summary>
		/// Each setter here writes the whole file at once, while Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }

		public static void Save()
		{
			var data = new Dictionary<string, Dictionary<string, object>>
			{
				["int"] = new Dictionary<string, object>(), ["float"] = new Dictionary<string, object>(), ["string"] = new Dictionary<string, object>()
			};
			foreach (var p in Values) data[p.Value is int ? "int" : p.Value is float ? "float" : "string"][p.Key] = p.Value;
			var dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(filePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
		}

		internal static void Reset() { values = null; }
	}
}
