// Stands in for Unity's engine: UnityEngine.PlayerPrefs, kept in a file in the persistent data folder (written by Save).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, string> s_Values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					string path = Path.Combine(Application.persistentDataPath, FileName);
					s_Values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		// Read again from the (possibly other) persistent data folder at next use.
		internal static void Reload() { s_Values = null; }

		public static void SetString(string key, string value) { Values[key] = value; }

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : "";
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(Values));
		}
	}
}
