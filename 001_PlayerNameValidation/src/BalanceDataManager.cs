using System;
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.XML;

/// <summary>
/// Holds the gameplay balance read from BalanceInfo.xml and tells the managers that read it when it
/// is there.
/// </summary>
public class BalanceDataManager : SingletonClass<BalanceDataManager>
{
	#region Vars

	BalanceData m_pBalanceData;
	bool m_bInitialized;
	Action m_pOnInitialize;

	#endregion
	#region Properties

	public BalanceData BalanceData { get { return m_pBalanceData; } }

	#endregion
	#region Initialize

	/// <summary>
	/// Loaded on first use, as the power-up data is: the Gameplay scene's managers read it when the
	/// scene loads, before any run is preloaded.
	/// </summary>
	public BalanceDataManager()
	{
		LoadXmlData();
	}

	/// <summary>
	/// The callback runs on every later notifying load, and at once when data is already loaded.
	/// </summary>
	public void RegisterInitializeCallback(Action pAction)
	{
		m_pOnInitialize += pAction;
		if (m_bInitialized)
		{
			pAction();
		}
	}

	#endregion
	#region Load

	/// <summary>
	/// Loads the BalanceInfo file (downloaded or local) unless balance data is already loaded, so the
	/// selectors keep their state between runs.
	/// </summary>
	public void LoadXmlData()
	{
		if (m_pBalanceData == null)
		{
			LoadXml(GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BalanceInfo), true);
		}
	}

	/// <summary>
	/// Replaces the balance data with the given XML; bNotify runs the registered callbacks. Text that
	/// does not read keeps the data there was.
	/// </summary>
	public void LoadXml(string sXml, bool bNotify)
	{
		if (string.IsNullOrEmpty(sXml))
		{
			Debug.LogError("BalanceDataManager: no balance data to load");
			return;
		}

		BalanceData pData = XmlSerializerHelper.Load<BalanceData>(sXml);
		if (pData == null)
		{
			return;
		}

		m_pBalanceData = pData;
		m_bInitialized = true;
		if (bNotify && m_pOnInitialize != null)
		{
			m_pOnInitialize();
		}
	}

	#endregion
}
