using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

namespace Solmevio.Localization
{
	/// <summary>
	/// The game's texts in every language, by numeric id or by key, and the language in use.
	/// </summary>
	public static class Lokaki
	{
		#region Types

		public enum LANGUAGES
		{
			[LokakiID(900)] English,
			[LokakiID(901)] Portuguese,
			[LokakiID(902)] Spanish,
			[LokakiID(903)] French,
			[LokakiID(904)] German,
			[LokakiID(905)] Italian,
			[LokakiID(906)] Russian,
			[LokakiID(907)] Japanese,
			[LokakiID(908)] Korean,
			[LokakiID(909)] Chinese,
		}

		#endregion
		#region Fields

		private const string RESOURCES_DATABASE = "GameSettings/Lokakit";

		private static readonly Regex m_pDynamicTag = new Regex(@"\{#([^{}]+)\}");

		private static readonly Dictionary<LANGUAGES, Dictionary<int, string>> m_dTextsById = new Dictionary<LANGUAGES, Dictionary<int, string>>();

		private static readonly Dictionary<LANGUAGES, Dictionary<string, string>> m_dTextsByKey = new Dictionary<LANGUAGES, Dictionary<string, string>>();

		private static bool m_bDatabaseSet;

		private static LANGUAGES? m_eCurrentLanguage;

		#endregion
		#region Database

		/// <summary>
		/// Loads texts in the format described at the top of Resources/GameSettings/Lokakit.txt. With
		/// bAppend false the texts loaded before are dropped first; with true the new texts are added
		/// over them. Empty data changes nothing.
		/// </summary>
		public static void SetLanguageDatabase(string sData, bool bAppend)
		{
			if (string.IsNullOrEmpty(sData))
			{
				return;
			}

			if (!bAppend)
			{
				m_dTextsById.Clear();
				m_dTextsByKey.Clear();
			}

			m_bDatabaseSet = true;
			List<LANGUAGES?> lColumns = new List<LANGUAGES?>();

			foreach (string sRawLine in sData.Split('\n'))
			{
				string sLine = sRawLine.TrimEnd('\r');
				if (sLine.Trim().Length == 0 || sLine.StartsWith("//", StringComparison.Ordinal))
				{
					continue;
				}

				string[] vFields = sLine.Split('\t');
				if (vFields[0].Trim() == "#languages")
				{
					lColumns.Clear();
					for (int i = 1; i < vFields.Length; i++)
					{
						LANGUAGES eLanguage;
						lColumns.Add(Enum.TryParse<LANGUAGES>(vFields[i].Trim(), out eLanguage) ? eLanguage : (LANGUAGES?)null);
					}

					continue;
				}

				int iId;
				bool bHasId = int.TryParse(vFields[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iId);
				string sKey = vFields.Length > 1 ? vFields[1].Trim() : string.Empty;

				for (int i = 0; i < lColumns.Count && i + 2 < vFields.Length; i++)
				{
					string sText = Unescape(vFields[i + 2]);
					if (lColumns[i] == null || sText.Length == 0)
					{
						continue;
					}

					if (bHasId)
					{
						GetTable(m_dTextsById, lColumns[i].Value)[iId] = sText;
					}

					if (sKey.Length > 0)
					{
						GetTable(m_dTextsByKey, lColumns[i].Value)[sKey] = sText;
					}
				}
			}
		}

		/// <summary>
		/// The languages the database has texts in, in enum order.
		/// </summary>
		public static LANGUAGES[] GetSupportedLanguages()
		{
			EnsureDatabase();

			List<LANGUAGES> lLanguages = new List<LANGUAGES>();
			foreach (LANGUAGES eLanguage in Enum.GetValues(typeof(LANGUAGES)))
			{
				if (m_dTextsById.ContainsKey(eLanguage) || m_dTextsByKey.ContainsKey(eLanguage))
				{
					lLanguages.Add(eLanguage);
				}
			}

			return lLanguages.ToArray();
		}

		#endregion
		#region Languages

		/// <summary>
		/// The device's language (the user interface culture), English when the game has no such
		/// language.
		/// </summary>
		public static LANGUAGES GetSystemLanguage()
		{
			switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
				case "pt": return LANGUAGES.Portuguese;
				case "es": return LANGUAGES.Spanish;
				case "fr": return LANGUAGES.French;
				case "de": return LANGUAGES.German;
				case "it": return LANGUAGES.Italian;
				case "ru": return LANGUAGES.Russian;
				case "ja": return LANGUAGES.Japanese;
				case "ko": return LANGUAGES.Korean;
				case "zh": return LANGUAGES.Chinese;
				default: return LANGUAGES.English;
			}
		}

		/// <summary>
		/// The language chosen with SetCurrentLanguage, the system language until then.
		/// </summary>
		public static LANGUAGES GetCurrentLanguage()
		{
			return m_eCurrentLanguage ?? GetSystemLanguage();
		}

		/// <summary>
		/// The language the texts come from: the current one if the database has it, else English,
		/// else the first language it has.
		/// </summary>
		public static LANGUAGES GetUsingLanguage()
		{
			LANGUAGES eCurrent = GetCurrentLanguage();
			LANGUAGES[] vSupported = GetSupportedLanguages();

			if (vSupported.Length == 0 || Array.IndexOf(vSupported, eCurrent) >= 0)
			{
				return eCurrent;
			}

			return Array.IndexOf(vSupported, LANGUAGES.English) >= 0 ? LANGUAGES.English : vSupported[0];
		}

		public static void SetCurrentLanguage(LANGUAGES eLanguage)
		{
			m_eCurrentLanguage = eLanguage;
		}

		#endregion
		#region Texts

		public static bool HasText(int iId)
		{
			return FindText(m_dTextsById, iId) != null;
		}

		/// <summary>
		/// The text with this id in the language in use ("#id" when there is none). Dynamic tags
		/// are replaced unless bReplaceDynamicTags is false.
		/// </summary>
		public static string GetText(int iId, bool bReplaceDynamicTags = true)
		{
			string sText = FindText(m_dTextsById, iId);
			if (sText == null)
			{
				return "#" + iId.ToString(CultureInfo.InvariantCulture);
			}

			return bReplaceDynamicTags ? ReplaceDynamicTags(sText) : sText;
		}

		/// <summary>
		/// The text with this key in the language in use, or the key itself when there is none.
		/// </summary>
		public static string GetText(string sKey)
		{
			string sText = sKey != null ? FindText(m_dTextsByKey, sKey) : null;
			return sText != null ? ReplaceDynamicTags(sText) : sKey;
		}

		/// <summary>
		/// The text keyed by the enum member's name (Texts.TEXT_ID.LBL_LOGIN_ALERT reads "LBL_LOGIN_ALERT").
		/// </summary>
		public static string GetText(Enum eKey)
		{
			return GetText(eKey.ToString());
		}

		/// <summary>
		/// The text named by the first id of the member's LokakiID attribute, or the member's name
		/// when it has no such attribute or text.
		/// </summary>
		public static string GetEnumLokakiText(Enum eValue)
		{
			System.Reflection.FieldInfo pField = eValue.GetType().GetField(eValue.ToString());
			LokakiID pId = pField != null ? (LokakiID)Attribute.GetCustomAttribute(pField, typeof(LokakiID)) : null;

			if (pId == null || pId.m_vId == null || pId.m_vId.Length == 0 || !HasText(pId.m_vId[0]))
			{
				return eValue.ToString();
			}

			return GetText(pId.m_vId[0]);
		}

		/// <summary>
		/// Replaces each {#id} or {#KEY} with that text (one level deep); tags naming no text stay.
		/// </summary>
		public static string ReplaceDynamicTags(string sText)
		{
			if (string.IsNullOrEmpty(sText) || sText.IndexOf("{#", StringComparison.Ordinal) < 0)
			{
				return sText;
			}

			return m_pDynamicTag.Replace(sText, pMatch =>
			{
				string sName = pMatch.Groups[1].Value;
				int iId;
				string sFound = int.TryParse(sName, NumberStyles.Integer, CultureInfo.InvariantCulture, out iId)
					? FindText(m_dTextsById, iId)
					: FindText(m_dTextsByKey, sName);

				return sFound ?? pMatch.Value;
			});
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Until a database is set, the packaged one is loaded on first use.
		/// </summary>
		private static void EnsureDatabase()
		{
			if (m_bDatabaseSet)
			{
				return;
			}

			m_bDatabaseSet = true;
			TextAsset pAsset = Resources.Load<TextAsset>(RESOURCES_DATABASE);
			if (pAsset != null)
			{
				SetLanguageDatabase(pAsset.text, true);
			}
		}

		private static string FindText<K>(Dictionary<LANGUAGES, Dictionary<K, string>> dTables, K pName)
		{
			LANGUAGES eLanguage = GetUsingLanguage();
			Dictionary<K, string> dTable;
			string sText;

			if (dTables.TryGetValue(eLanguage, out dTable) && dTable.TryGetValue(pName, out sText))
			{
				return sText;
			}

			if (eLanguage != LANGUAGES.English && dTables.TryGetValue(LANGUAGES.English, out dTable) && dTable.TryGetValue(pName, out sText))
			{
				return sText;
			}

			return null;
		}

		private static Dictionary<K, string> GetTable<K>(Dictionary<LANGUAGES, Dictionary<K, string>> dTables, LANGUAGES eLanguage)
		{
			Dictionary<K, string> dTable;
			if (!dTables.TryGetValue(eLanguage, out dTable))
			{
				dTable = new Dictionary<K, string>();
				dTables.Add(eLanguage, dTable);
			}

			return dTable;
		}

		private static string Unescape(string sText)
		{
			if (sText.IndexOf('\\') < 0)
			{
				return sText;
			}

			StringBuilder pBuilder = new StringBuilder(sText.Length);
			for (int i = 0; i < sText.Length; i++)
			{
				char c = sText[i];
				if (c == '\\' && i + 1 < sText.Length)
				{
					char cNext = sText[++i];
					pBuilder.Append(cNext == 'n' ? '\n' : cNext == 't' ? '\t' : cNext);
				}
				else
				{
					pBuilder.Append(c);
				}
			}

			return pBuilder.ToString();
		}

		#endregion
	}
}
