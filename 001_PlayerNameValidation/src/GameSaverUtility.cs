using System;
using Solmevio.Localization;
using UnityEngine;

/// <summary>
/// Device-wide choices kept in PlayerPrefs: the language the player picked.
/// </summary>
public static class GameSaverUtility
{
	private const string PREFS_LANGUAGE = "GameSaverUtility.Language";

	/// <summary>
	/// The language the player picked; the device's language until one is picked.
	/// </summary>
	public static Lokaki.LANGUAGES GetLanguage()
	{
		Lokaki.LANGUAGES eLanguage;
		string sLanguage = PlayerPrefs.GetString(PREFS_LANGUAGE, string.Empty);
		if (Enum.TryParse(sLanguage, out eLanguage) && Enum.IsDefined(typeof(Lokaki.LANGUAGES), eLanguage))
		{
			return eLanguage;
		}
		return Lokaki.GetSystemLanguage();
	}

	public static void SetLanguage(Lokaki.LANGUAGES eLanguage)
	{
		PlayerPrefs.SetString(PREFS_LANGUAGE, eLanguage.ToString());
		PlayerPrefs.Save();
	}
}
