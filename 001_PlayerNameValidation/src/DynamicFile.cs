using System.Collections.Generic;
using Solmevio.Utils;
using Solmevio.Web;
using UnityEngine;

/// <summary>
/// One settings file of GameDataDownloader's download mode: its names, its server change date, the
/// copy saved on the device ("&lt;File&gt;.dat", encrypted) and its download from the game server
/// (RequestConfigFile/&lt;ci&gt;/&lt;segment&gt;/&lt;file&gt;). The file is asked through the web service
/// when it is connected, otherwise it is downloaded from the settings URL.
/// </summary>
public class DynamicFile
{
	#region Constants

	private const string PREFS_KEY_PREFIX = "DynamicFile.";
	private const string CONFIG_FILE_ACT = "RequestConfigFile";

	#endregion
	#region Properties

	public GameDataDownloader.FILES eFile { get; set; }
	public string sFileName { get; set; }
	public string sFullFileName { get; set; }
	public string sFullSaveFileName { get; set; }
	public string sFileData { get; set; }

	public bool bLoaded { get; set; }
	public bool bSaved { get; set; }
	public bool bDownloaded { get; set; }

	public TextToDownload dlText { get; set; }
	public BinaryToDownload dlBinary { get; set; }

	#endregion
	#region Fields

	protected string m_sChangeDate;
	protected byte[] m_vBinaryData;

	protected bool? m_bWebServiceMode;
	protected UtilityWWW.LOAD_STATE m_eServiceState = UtilityWWW.LOAD_STATE.NOT_INITIALIZED;
	protected string m_sServiceData;
	protected int m_iServiceAttempts;

	#endregion
	#region Change date

	public string GetChangeDate()
	{
		return m_sChangeDate;
	}

	public void SetChangeDate(string sChangeDate)
	{
		m_sChangeDate = sChangeDate;
	}

	/// <summary>
	/// PlayerPrefs key holding the change date of the copy saved on the device.
	/// </summary>
	public string GetSavePefKey()
	{
		return PREFS_KEY_PREFIX + sFileName;
	}

	#endregion
	#region Download

	/// <summary>
	/// Whether the file comes through the web service (decided once, when first asked: the service
	/// exists and has passed its server test).
	/// </summary>
	public bool IsGameWebServiceMode()
	{
		if (!m_bWebServiceMode.HasValue)
		{
			GameWebService pService = GameWebService.GetInstance();
			m_bWebServiceMode = pService != null && pService.IsReady();
		}
		return m_bWebServiceMode.Value;
	}

	/// <summary>
	/// Starts (or retries) the download. Through the web service at most DOWNLOAD_MAX_ATTEMPTS_XML
	/// requests are made; otherwise the text download is created here and queued by the caller.
	/// </summary>
	public void RequestFile()
	{
		GameWebService pService = GameWebService.GetInstance();

		if (IsGameWebServiceMode())
		{
			if (m_iServiceAttempts >= Defs.DOWNLOAD_MAX_ATTEMPTS_XML)
			{
				return;
			}

			m_iServiceAttempts++;
			m_eServiceState = UtilityWWW.LOAD_STATE.LOADING;
			string sAct = CONFIG_FILE_ACT + "/" + pService.GetCi() + "/" + pService.GetSegment() + "/" + sFullFileName;
			pService.CallWebServer(new RenrenorWebRequestData(sAct, new Dictionary<string, string>(), false, false, false, 1), OnServiceResponse);
		}
		else if (pService != null)
		{
			dlText = new TextToDownload(OnTextDownloaded, pService.GetDownloadSettingsUrl() + sFullFileName);
		}
	}

	public IObjectToLoad GetDownloader()
	{
		if (dlBinary != null)
		{
			return dlBinary;
		}
		return dlText;
	}

	/// <summary>
	/// The download's state as GameDataDownloader polls it: LOADING until it ends, then LOADED (also
	/// when served from the download cache) or CONNECTION_FAIL; NOT_INITIALIZED when nothing was
	/// asked.
	/// </summary>
	public UtilityWWW.LOAD_STATE GetLoadState()
	{
		IObjectToLoad pDownloader = GetDownloader();
		if (pDownloader == null)
		{
			return IsGameWebServiceMode() ? m_eServiceState : UtilityWWW.LOAD_STATE.NOT_INITIALIZED;
		}

		switch (pDownloader.GetLoadState())
		{
			case UtilityWWW.LOAD_STATE.NotStarted:
			case UtilityWWW.LOAD_STATE.Loading:
				return UtilityWWW.LOAD_STATE.LOADING;
			case UtilityWWW.LOAD_STATE.DoneSuccess:
			case UtilityWWW.LOAD_STATE.DoneSuccessCache:
				return UtilityWWW.LOAD_STATE.LOADED;
			default:
				return UtilityWWW.LOAD_STATE.CONNECTION_FAIL;
		}
	}

	/// <summary>
	/// The downloaded text (null while there is none).
	/// </summary>
	public string GetFileData()
	{
		if (IsGameWebServiceMode() && dlText == null)
		{
			return m_sServiceData;
		}
		return dlText != null ? (string)dlText.GetTarget() : sFileData;
	}

	private void OnServiceResponse(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
	{
		if (pResponse.Passed())
		{
			m_sServiceData = pResponse.sResponse;
			m_eServiceState = UtilityWWW.LOAD_STATE.LOADED;
		}
		else
		{
			m_eServiceState = UtilityWWW.LOAD_STATE.CONNECTION_FAIL;
		}
	}

	/// <summary>
	/// The text download is polled through GetLoadState; its callback only has to exist.
	/// </summary>
	private void OnTextDownloaded(IObjectToLoad pLoaded)
	{
	}

	#endregion
	#region Data

	public void SetData(string sData)
	{
		if (sData != null)
		{
			sFileData = sData;
			bLoaded = true;
		}
	}

	public void SetData(byte[] vData)
	{
		if (vData != null)
		{
			m_vBinaryData = vData;
			bLoaded = true;
		}
	}

	/// <summary>
	/// Saves the data on the device and remembers its change date, so the next start uses the saved
	/// copy while the server's date is the same. False when there is nothing to save or the write
	/// failed.
	/// </summary>
	public bool Save()
	{
		bool bWritten;
		if (m_vBinaryData != null)
		{
			bWritten = FileUtility.SaveFile(sFullSaveFileName, m_vBinaryData, false);
		}
		else if (!string.IsNullOrEmpty(sFileData))
		{
			bWritten = FileUtility.SaveFile(sFullSaveFileName, sFileData);
		}
		else
		{
			return false;
		}

		if (bWritten)
		{
			PlayerPrefs.SetString(GetSavePefKey(), m_sChangeDate ?? string.Empty);
			PlayerPrefs.Save();
			bSaved = true;
		}
		return bWritten;
	}

	#endregion
}
