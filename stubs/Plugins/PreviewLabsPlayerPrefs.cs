// Stand-in for PreviewLabs' PlayerPrefs: values kept in memory until Flush, then saved as one entry of Unity's PlayerPrefs (its "save file").
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		const string SaveKey = "PreviewLabs.PlayerPrefs";
		static Dictionary<string, object> values;
		static string loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Application.persistentDataPath;
				if (values != null && loadedFrom == path) return values;
				loadedFrom = path;
				values = new Dictionary<string, object>();
				string text = UnityEngine.PlayerPrefs.GetString(SaveKey, "");
				if (text.Length == 0) return values;
				foreach (KeyValuePair<string, string> e in JsonSerializer.Deserialize<Dictionary<string, string>>(text))
				{
					string v = e.Value.Substring(2);
					if (e.Value[0] == 'i') values[e.Key] = int.Parse(v, CultureInfo.InvariantCulture);
					else values[e.Key] = v;
				}
				return values;
			}
		}

		public static void Flush()
		{
			Dictionary<string, string> save = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> e in Values)
			{
				if (e.Value is int i) save[e.Key] = "i:" + i.ToString(CultureInfo.InvariantCulture);
				else save[e.Key] = "s:" + e.Value;
			}
			UnityEngine.PlayerPrefs.SetString(SaveKey, JsonSerializer.Serialize(save));
			UnityEngine.PlayerPrefs.Save();
		}

		public static void DeleteSaveFile()
		{
			Values.Clear();
			UnityEngine.PlayerPrefs.DeleteKey(SaveKey);
			UnityEngine.PlayerPrefs.Save();
		}

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		public static void SetInt(string key, int value) { Values[key] = value; }
	}
}
