// Stand-in for the Unity engine's API: PlayerPrefs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Kept in persistentDataPath/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line per entry (type i, f
	// or s; tab, newline and backslash written as \t, \n, \r and \\). Read on first use, written by Save.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_Values;
		private static string s_LoadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(PlayerLoop.PersistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				// Values are cached per file path, so after PlayerLoop.PersistentDataPath changes,
				// the next access reloads from the new file and drops any values that were set but
				// not saved; Unity has no such reload.
				if (s_Values == null || s_LoadedFrom != path) Load(path);
				return s_Values;
			}
		}

		/// <summary>
		/// This member has no Unity counterpart: it drops the cache without saving, so the next
		/// access reads the file again.
		/// </summary>
		internal static void Forget()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		private static void Load(string path)
		{
			s_Values = new Dictionary<string, object>();
			s_LoadedFrom = path;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				int i;
				float f;
				if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_Values[key] = i;
				else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s_Values[key] = f;
				else if (parts[0] == "s") s_Values[key] = value;
			}
		}

		/// <summary>
		/// Changes reach the file only through this call, whereas Unity also writes preferences to
		/// disk when the application quits.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object> values = Values;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in values)
			{
				string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string value = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture) : e.Value is int ? ((int)e.Value).ToString(CultureInfo.InvariantCulture) : (string)e.Value;
				sb.Append(type).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(PlayerLoop.PersistentDataPath);
			File.WriteAllText(s_LoadedFrom, sb.ToString(), new UTF8Encoding(false));
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		// The stored value when it is of the type asked for, else the default.
		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}
	}
}
