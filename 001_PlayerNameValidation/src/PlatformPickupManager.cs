using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.XML;

/// <summary>
/// Holds what is placed on each platform, read from PlatformPickup.xml: per platform name and floor,
/// the layouts (ConfigData) a platform draws from.
/// </summary>
public class PlatformPickupManager : SingletonClass<PlatformPickupManager>
{
	#region Data

	/// <summary>
	/// The layouts of one platform on the floors it is listed for (no floors listed: every floor).
	/// </summary>
	[Serializable]
	public class PlatformPickup
	{
		[XmlAttribute]
		public string PlatformName;
		[XmlAttribute]
		public Platform.Floor[] Floors;
		public ConfigData[] ConfigList;

		public bool IsOnFloor(Platform.Floor eFloor)
		{
			return Floors == null || Floors.Length == 0 || Array.IndexOf(Floors, eFloor) >= 0;
		}
	}

	/// <summary>
	/// Root of PlatformPickup.xml.
	/// </summary>
	[Serializable]
	public class PlatformPickupData
	{
		public PlatformPickup[] PlatformList;
	}

	#endregion
	#region Vars

	PlatformPickupData m_pData;

	#endregion
	#region Load

	/// <summary>
	/// Loads the PlatformPickup file (downloaded or local) unless it is already loaded.
	/// </summary>
	public void LoadXmlData()
	{
		if (m_pData == null)
		{
			LoadXml(GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.PlatformPickup));
		}
	}

	/// <summary>
	/// Text that does not read keeps the data there was.
	/// </summary>
	public void LoadXml(string sXml)
	{
		if (string.IsNullOrEmpty(sXml))
		{
			Debug.LogError("PlatformPickupManager: no platform pickup data to load");
			return;
		}

		PlatformPickupData pData = XmlSerializerHelper.Load<PlatformPickupData>(sXml);
		if (pData != null)
		{
			m_pData = pData;
		}
	}

	#endregion
	#region Query

	/// <summary>
	/// Every layout listed for that platform on that floor, in file order; empty when there is none.
	/// </summary>
	public List<ConfigData> GetConfigsForPlatform(string sPlatformName, Platform.Floor eFloor)
	{
		List<ConfigData> vConfigs = new List<ConfigData>();
		if (m_pData == null || m_pData.PlatformList == null)
		{
			return vConfigs;
		}

		foreach (PlatformPickup pPlatform in m_pData.PlatformList)
		{
			if (pPlatform.PlatformName == sPlatformName && pPlatform.IsOnFloor(eFloor) && pPlatform.ConfigList != null)
			{
				vConfigs.AddRange(pPlatform.ConfigList);
			}
		}
		return vConfigs;
	}

	#endregion
}
