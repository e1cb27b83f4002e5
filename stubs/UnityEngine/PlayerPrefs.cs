// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a text file (one key a line: type, key, value; tab-separated, escaped).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, object> data;

		// Default: $PLAYERPREFS_FILE, else PlayerPrefs.txt in the current directory. Setting it loads that file.
		public static string FilePath
		{
			get
			{
				if (filePath == null)
				{
					string env = System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
					filePath = string.IsNullOrEmpty(env) ? "PlayerPrefs.txt" : env;
				}
				return filePath;
			}
			set
			{
				filePath = value;
				Load();
			}
		}

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null) Load();
				return data;
			}
		}

		static void Load()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "int") data[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "float") data[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else data[key] = value;
			}
		}

		/// <summary>
		/// The file is written only by this call; Unity also writes PlayerPrefs to disk by itself
		/// when the application quits.
		/// </summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Data)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
					: System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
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

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		// A key holds one type: reading it as another type gives the default, as in Unity.
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; }
	}
}
