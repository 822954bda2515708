using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the game's settings files (through GameDataDownloader) into lookups, parsing each file once
/// until ClearCache. Settings files (ServerDefs) hold one value per element of the root: either
/// &lt;Key&gt;value&lt;/Key&gt; or &lt;Def key="Key" value="value"/&gt;. CountriesConfig holds one element per
/// country with the attributes id, flag and lokaki.
/// </summary>
public static partial class GameDataReaderUtility
{
	#region Fields

	private static readonly Dictionary<GameDataDownloader.FILES, Dictionary<string, string>> m_dDefs = new Dictionary<GameDataDownloader.FILES, Dictionary<string, string>>();

	private static List<CountryMetaData> m_lCountries;

	#endregion
	#region Cache

	/// <summary>
	/// Forgets what was read, so the next lookups read the files again (after a new download).
	/// </summary>
	public static void ClearCache()
	{
		m_dDefs.Clear();
		m_lCountries = null;
		ClearShopCache();
	}

	static partial void ClearShopCache();

	#endregion
	#region Settings

	/// <summary>
	/// The value of the key in the settings file, or null when the file or the key is missing.
	/// </summary>
	public static string GetDefsValue(GameDataDownloader.FILES eFile, string sKey)
	{
		Dictionary<string, string> dValues;
		if (!m_dDefs.TryGetValue(eFile, out dValues))
		{
			dValues = ReadDefs(eFile);
			m_dDefs[eFile] = dValues;
		}

		string sValue;
		return sKey != null && dValues.TryGetValue(sKey, out sValue) ? sValue : null;
	}

	private static Dictionary<string, string> ReadDefs(GameDataDownloader.FILES eFile)
	{
		Dictionary<string, string> dValues = new Dictionary<string, string>();
		XmlDocument pDocument = LoadXml(eFile);
		if (pDocument == null || pDocument.DocumentElement == null)
		{
			return dValues;
		}

		foreach (XmlNode pNode in pDocument.DocumentElement.ChildNodes)
		{
			XmlElement pElement = pNode as XmlElement;
			if (pElement == null)
			{
				continue;
			}

			string sKey = pElement.HasAttribute("key") ? pElement.GetAttribute("key") : pElement.LocalName;
			string sValue = pElement.HasAttribute("value") ? pElement.GetAttribute("value") : pElement.InnerText.Trim();
			dValues[sKey] = sValue;
		}
		return dValues;
	}

	#endregion
	#region Countries

	/// <summary>
	/// Every country of CountriesConfig, in file order.
	/// </summary>
	public static CountryData[] GetCountryDataAll()
	{
		List<CountryMetaData> lCountries = GetCountries();
		CountryData[] vResult = new CountryData[lCountries.Count];
		for (int i = 0; i < vResult.Length; i++)
		{
			vResult[i] = lCountries[i].ToCountryData();
		}
		return vResult;
	}

	/// <summary>
	/// The country with this id, or null when CountriesConfig has none.
	/// </summary>
	public static CountryData GetCountryData(int iId)
	{
		CountryMetaData pCountry = FindCountry(iId);
		return pCountry != null ? pCountry.ToCountryData() : null;
	}

	public static string GetCountryFlagResourceName(int iId)
	{
		CountryMetaData pCountry = FindCountry(iId);
		return pCountry != null ? pCountry.GetFlag() : null;
	}

	/// <summary>
	/// The text id of the country's name; -1 for an unknown country.
	/// </summary>
	public static int GetCountryLokakiId(int iId)
	{
		CountryMetaData pCountry = FindCountry(iId);
		return pCountry != null ? pCountry.GetLokaki() : -1;
	}

	private static CountryMetaData FindCountry(int iId)
	{
		foreach (CountryMetaData pCountry in GetCountries())
		{
			if (pCountry.GetId() == iId)
			{
				return pCountry;
			}
		}
		return null;
	}

	private static List<CountryMetaData> GetCountries()
	{
		if (m_lCountries == null)
		{
			m_lCountries = new List<CountryMetaData>();
			XmlDocument pDocument = LoadXml(GameDataDownloader.FILES.CountriesConfig);
			if (pDocument != null && pDocument.DocumentElement != null)
			{
				foreach (XmlNode pNode in pDocument.DocumentElement.SelectNodes("//*[@id]"))
				{
					CountryMetaData pCountry = new CountryMetaData();
					pCountry.SetXmlNode(pNode);
					m_lCountries.Add(pCountry);
				}
			}
		}
		return m_lCountries;
	}

	#endregion
	#region Files

	/// <summary>
	/// The settings file as XML; null (with a warning) when it is missing or not XML.
	/// </summary>
	private static XmlDocument LoadXml(GameDataDownloader.FILES eFile)
	{
		string sText = GameDataDownloader.GetInstance().GetFile(eFile);
		if (string.IsNullOrEmpty(sText))
		{
			Debug.LogWarning("[GameDataReaderUtility] No data in " + eFile);
			return null;
		}

		try
		{
			XmlDocument pDocument = new XmlDocument();
			pDocument.LoadXml(sText.TrimStart('\uFEFF'));
			return pDocument;
		}
		catch (XmlException e)
		{
			Debug.LogWarning("[GameDataReaderUtility] " + eFile + " is not valid XML: " + e.Message);
			return null;
		}
	}

	#endregion
}
