// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept in the file PlayerPrefs.txt under
// Application.persistentDataPath. The file is read on first use and again whenever the persistent data
// path changes; every change is written through at once (so Save only writes the same content again).
// One line per key: escaped key, TAB, type (i/f/s), TAB, escaped value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FILE_NAME = "PlayerPrefs.txt";

		private static readonly Dictionary<string, object> s_pValues = new Dictionary<string, object>();
		private static string s_sLoadedFrom;

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object pValue;
			return Values.TryGetValue(key, out pValue) && pValue is int ? (int)pValue : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object pValue;
			return Values.TryGetValue(key, out pValue) && pValue is float ? (float)pValue : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object pValue;
			return Values.TryGetValue(key, out pValue) && pValue is string ? (string)pValue : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? string.Empty);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		public static void Save()
		{
			Write();
		}

		// Forgets what was read, so the next use reads the file again.
		internal static void Reset()
		{
			s_sLoadedFrom = null;
		}

		private static void Set(string sKey, object pValue)
		{
			if (sKey == null)
				throw new ArgumentNullException("key");
			Values[sKey] = pValue;
			Write();
		}

		/// <summary>
		/// Unlike Unity, which keeps these values outside the data path (the registry on Windows, a
		/// plist on macOS), this stub keeps them in a text file under
		/// Application.persistentDataPath, so changing that path switches to another set of values.
		/// </summary>
		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				string sPath = FilePath;
				if (sPath != s_sLoadedFrom)
					Load(sPath);
				return s_pValues;
			}
		}

		private static void Load(string sPath)
		{
			s_pValues.Clear();
			s_sLoadedFrom = sPath;
			if (!File.Exists(sPath))
				return;

			foreach (string sLine in File.ReadAllLines(sPath, Encoding.UTF8))
			{
				string[] pParts = sLine.Split('\t');
				if (pParts.Length != 3)
					continue;

				string sKey = Unescape(pParts[0]);
				string sValue = Unescape(pParts[2]);
				int iValue;
				float fValue;
				if (pParts[1] == "i" && int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
					s_pValues[sKey] = iValue;
				else if (pParts[1] == "f" && float.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
					s_pValues[sKey] = fValue;
				else if (pParts[1] == "s")
					s_pValues[sKey] = sValue;
			}
		}

		private static void Write()
		{
			StringBuilder pText = new StringBuilder();
			foreach (KeyValuePair<string, object> pEntry in Values)
			{
				string sType = pEntry.Value is int ? "i" : pEntry.Value is float ? "f" : "s";
				string sValue = pEntry.Value is float ? ((float)pEntry.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(pEntry.Value, CultureInfo.InvariantCulture);
				pText.Append(Escape(pEntry.Key)).Append('\t').Append(sType).Append('\t').Append(Escape(sValue)).Append('\n');
			}

			Directory.CreateDirectory(Path.GetDirectoryName(s_sLoadedFrom));
			File.WriteAllText(s_sLoadedFrom, pText.ToString(), new UTF8Encoding(false));
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder pResult = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char cNext = s[++i];
					c = cNext == 't' ? '\t' : cNext == 'n' ? '\n' : cNext == 'r' ? '\r' : cNext;
				}
				pResult.Append(c);
			}
			return pResult.ToString();
		}
	}
}
