// Stand-in for the Unity engine's PlayerPrefs (no engine on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Typed values in memory; Save writes them to the file named by the PLAYERPREFS_FILE
	/// environment variable (default "playerprefs.prefs"), which is read on first use and again
	/// after EngineHost.Reset. One line per key: type (i, f, s), tab, escaped key, tab, value.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get {
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path) ? "playerprefs.prefs" : path;
			}
		}

		static Dictionary<string, object> Values
		{
			get {
				if (values == null)
					values = Load(FilePath);
				return values;
			}
		}

		internal static void Unload ()
		{
			values = null;
		}

		static Dictionary<string, object> Load (string path)
		{
			Dictionary<string, object> read = new Dictionary<string, object>();
			if (!File.Exists(path))
				return read;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Uri.UnescapeDataString(parts[1]);
				string text = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "i")
					read[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					read[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "s")
					read[key] = text;
			}
			return read;
		}

		/// <summary>
		/// Only this call writes the file. Unity also saves on application quit, but here anything
		/// set without Save is lost once Unload drops the values and the next read reloads the
		/// file.
		/// </summary>
		public static void Save ()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
			}
			string path = FilePath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
		}

		static T Get<T> (string key, T defaultValue)
		{
			object v;
			if (key != null && Values.TryGetValue(key, out v) && v is T)
				return (T)v;
			return defaultValue;
		}

		public static int GetInt (string key) { return Get(key, 0); }
		public static int GetInt (string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat (string key) { return Get(key, 0f); }
		public static float GetFloat (string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString (string key) { return Get(key, ""); }
		public static string GetString (string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetInt (string key, int value) { Values[key] = value; }
		public static void SetFloat (string key, float value) { Values[key] = value; }
		public static void SetString (string key, string value) { Values[key] = value ?? ""; }

		public static bool HasKey (string key) { return key != null && Values.ContainsKey(key); }
		public static void DeleteKey (string key) { Values.Remove(key); }
		public static void DeleteAll () { Values.Clear(); }
	}
}
