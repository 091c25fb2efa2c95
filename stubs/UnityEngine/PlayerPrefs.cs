// Stand-in for Unity's PlayerPrefs (UnityEngine): typed keys kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues;
		static string sLoadedFrom;
		/// <summary>
		/// All keys live in one tab-separated text file here, whereas Unity uses a store that
		/// differs by platform, such as the registry on Windows.
		/// </summary>
		static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, "playerprefs.txt"); } }
		internal static void Drop() { sValues = null; sLoadedFrom = null; }
		static Dictionary<string, object> Values
		{
			get
			{
				string f = FilePath;
				if (sValues != null && sLoadedFrom == f) return sValues;
				sValues = new Dictionary<string, object>(); sLoadedFrom = f;
				if (File.Exists(f))
					foreach (string line in File.ReadAllLines(f, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unesc(p[1]), v = Unesc(p[2]);
						if (p[0] == "i") sValues[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") sValues[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else sValues[key] = v;
					}
				return sValues;
			}
		}
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
	}
}
