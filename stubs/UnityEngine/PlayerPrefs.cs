// Stand-in for UnityEngine.PlayerPrefs (Unity 4 engine): typed key/value settings kept in
// PlayerPrefs.txt under Application.persistentDataPath, written through on every change and read
// back on first use (so a new run, or EngineLoop.Reset, sees what was stored).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// One line a key: type letter (i int, s string), tab, key, tab, value; \ escapes tab, newline, \.
		static Dictionary<string, object> Values()
		{
			if (values != null && loadedFrom == FilePath)
				return values;
			values = new Dictionary<string, object>();
			loadedFrom = FilePath;
			if (File.Exists(loadedFrom))
				foreach (string line in File.ReadAllLines(loadedFrom))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3)
						continue;
					string key = Unescape(f[1]), v = Unescape(f[2]);
					if (f[0] == "i")
						values[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else
						values[key] = v;
				}
			return values;
		}

		static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values())
			{
				string v = System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Values()[key] = value;
			Save();
		}

		// A value stored as another type reads as the default, as in Unity.
		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is T t ? t : defaultValue;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values().Remove(key)) Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		// Drops the cache; the next access reads the file again.
		internal static void Forget()
		{
			values = null;
			loadedFrom = null;
		}
	}
}
