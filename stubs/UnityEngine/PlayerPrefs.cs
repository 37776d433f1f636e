// Stands in for the Unity engine (UnityEngine.dll): player preferences, kept in a file under the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public sealed class PlayerPrefs
	{
		// each value is kept with its kind: 'i' int, 'f' float, 's' string
		static Dictionary<string, KeyValuePair<char, string>> prefs;

		static string FilePath { get { return Path.Combine(Application.rootFolder, "PlayerPrefs.txt"); } }

		internal static void Reset() { prefs = null; }

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var parts = line.Split('\t');
						if (parts.Length != 3 || parts[0].Length != 1) continue;
						prefs[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
					}
				return prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, char kind, string value)
		{
			Prefs[key] = new KeyValuePair<char, string>(kind, value);
			// Every set rewrites the whole file at once. Unity keeps changes in memory and writes
			// them only on Save or when the application quits.
			Save();
		}

		static bool TryGet(string key, char kind, out string value)
		{
			value = null;
			if (!Prefs.TryGetValue(key, out var v) || v.Key != kind) return false;
			value = v.Value;
			return true;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return TryGet(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return TryGet(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, 's', out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var p in Prefs) sb.Append(p.Value.Key).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}
	}
}
