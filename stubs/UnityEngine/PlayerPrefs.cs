// Stands in for Unity's engine: UnityEngine.PlayerPrefs, kept in a file in the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, JsonElement> s_Values;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					string path = Path.Combine(Application.persistentDataPath, FileName);
					s_Values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		// Read again from the (possibly other) persistent data folder at next use.
		internal static void Reload() { s_Values = null; }

		static void Set(string key, JsonElement value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetString(string key, string value) { Set(key, JsonSerializer.SerializeToElement(value)); }
		public static void SetInt(string key, int value) { Set(key, JsonSerializer.SerializeToElement(value)); }
		public static void SetFloat(string key, float value) { Set(key, JsonSerializer.SerializeToElement(value)); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			int v;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(Values));
		}
	}
}
