using System.Collections;
using Solmevio.Exceptions;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.Web;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The preload scene, loaded when the start-up tree has finished: brings the settings files up to
/// date (in download mode, from the game server), loads the saved progress into the managers, gives
/// the player its segment tags, sets the saved language, sends the kept log when the settings ask
/// for it and opens the "Gameplay" scene. When the download fails the preload restarts it, up to
/// DOWNLOAD_MAX_ATTEMPTS_XML times, unless m_bNoAskRestart is set; the game then goes on with the
/// copies saved on the device or built in.
/// </summary>
public class ScenePreload : MonoBehaviour
{
	#region Constants

	public const string SCENE_PRELOAD = "Preload";
	public const string SCENE_GAMEPLAY = "Gameplay";

	private const float RESTART_DELAY = 1f;

	#endregion
	#region Fields

	/// <summary>
	/// Set when restarting cannot help (the account is in use on another device).
	/// </summary>
	public static bool m_bNoAskRestart = false;

	protected bool m_bDataReady;

	#endregion
	#region Preload

	protected IEnumerator Start()
	{
		int iAttempt = 0;
		while (true)
		{
			iAttempt++;
			yield return StartCoroutine(DownloadGameData());

			if (m_bDataReady || m_bNoAskRestart || iAttempt >= Defs.DOWNLOAD_MAX_ATTEMPTS_XML)
			{
				break;
			}

			Debug.LogWarning("[ScenePreload] Game data download failed, restarting it (" + iAttempt + ")");
			yield return new WaitForSecondsRealtime(RESTART_DELAY);
		}

		if (!m_bDataReady)
		{
			Debug.LogWarning("[ScenePreload] Going on with the saved game data");
		}

		GameDataReaderUtility.ClearCache();
		PlayerNameValidation.BlackList.ClearCache();
		SendCrashReports();
		SaveDataManager.LoadSerializedData();
		Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.GetInstance().Evaluate();
		Lokaki.SetCurrentLanguage(GameSaverUtility.GetLanguage());

		SceneManager.LoadScene(SCENE_GAMEPLAY);
	}

	/// <summary>
	/// Sets m_bDataReady when no settings file failed for want of a connection. In download mode
	/// the server says which files changed (RequestSettingsChangedDates); without a connected
	/// service nothing is downloaded.
	/// </summary>
	protected IEnumerator DownloadGameData()
	{
		m_bDataReady = false;
		GameDataDownloader pDownloader = GameDataDownloader.GetInstance();

		if (GameDataDownloader.IsDownloadFromServer())
		{
			GameWebService pService = GameWebService.GetInstance();
			if (pService == null || !pService.IsReady())
			{
				yield break;
			}

			bool bAnswered = false;
			JsonObjectHelper pDates = null;
			pService.CallRequestSettingsChangedDates(delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
			{
				if (pResponse.Passed())
				{
					pDates = RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse);
				}
				bAnswered = true;
			});

			while (!bAnswered)
			{
				yield return null;
			}

			if (pDates == null || !pDates.IsInitialized())
			{
				yield break;
			}
			pDownloader.SetFileChangeDate(pDates);
		}

		yield return StartCoroutine(pDownloader.InitDownloadCoroutine(delegate(bool bComplete) {}));
		m_bDataReady = pDownloader.IsDownloadComplete() && !HasConnectionFailure(pDownloader);
	}

	/// <summary>
	/// A file the server could not be reached for; a file the server does not have is no reason to
	/// restart, the built-in copy is used for it.
	/// </summary>
	protected bool HasConnectionFailure(GameDataDownloader pDownloader)
	{
		if (pDownloader.m_pDynamicFile != null)
		{
			foreach (DynamicFile pFile in pDownloader.m_pDynamicFile)
			{
				if (!pFile.bLoaded && pFile.GetLoadState() == UtilityWWW.LOAD_STATE.CONNECTION_FAIL)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// With the client log enabled in the settings, the log the device kept goes to the server (the
	/// kept log then starts over).
	/// </summary>
	protected void SendCrashReports()
	{
		if (GameServerDefs.GetData().IsClientLogEnabled())
		{
			GameWebService.GetInstance().CallProcessSaveCrashReports(FindObjectOfType<ErrorExceptionHandler>().GetLogs());
		}
	}

	#endregion
}
