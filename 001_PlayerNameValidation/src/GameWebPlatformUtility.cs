using System;
using Solmevio.JSON;
using Solmevio.Utils;
using Solmevio.Web;
using UnityEngine;

/// <summary>
/// Moving a web player's account to the mobile game: the web game activates a transfer code on the
/// server, shows it with the time left, and offers the mobile download page. The active code and its
/// activation time are kept in PlayerPrefs; the server says whether the code was used on another
/// device ({"code", "status": active|used|inactive, "player_id", "created"}).
/// </summary>
public static class GameWebPlatformUtility
{
	#region Constants

	private const string PREFS_CODE = "GameWebPlatformUtility.Code";
	private const string PREFS_ACTIVATION = "GameWebPlatformUtility.ActivationTime";
	private const string COOLDOWN_DOWNLOAD_PAGE = "GameWebPlatformUtility.DownloadPage";

	private const string STATUS_USED = "used";
	private const string STATUS_INACTIVE = "inactive";
	private const string ERROR_NOT_FOUND = "404";

	/// <summary>
	/// Seconds a code stays usable after its activation.
	/// </summary>
	private const float CODE_ACTIVATION_TIME = 600f;

	#endregion
	#region Fields

	private static bool m_bCodeUsed;

	#endregion
	#region Transfer code

	/// <summary>
	/// Whether this device has activated a transfer code that was not cancelled.
	/// </summary>
	public static bool DidCodeActiveRequest()
	{
		return !string.IsNullOrEmpty(PlayerPrefs.GetString(PREFS_CODE, string.Empty));
	}

	/// <summary>
	/// Whether the last status check found the code used on another device.
	/// </summary>
	public static bool IsCodeUsed()
	{
		return m_bCodeUsed;
	}

	/// <summary>
	/// Seconds left before the active code expires; 0 without one.
	/// </summary>
	public static float GetCodeActivationRemainingTime()
	{
		if (!DidCodeActiveRequest())
		{
			return 0f;
		}

		long iActivation;
		long.TryParse(PlayerPrefs.GetString(PREFS_ACTIVATION, "0"), out iActivation);
		float fElapsed = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - iActivation;
		return Mathf.Max(0f, CODE_ACTIVATION_TIME - fElapsed);
	}

	/// <summary>
	/// Activates a transfer code for the player (the server hands back the active one if there is
	/// one); dCallback tells whether it worked.
	/// </summary>
	public static void RequestCodeActivation(Action<bool> dCallback)
	{
		if (!IsServiceReady(dCallback))
		{
			return;
		}

		GameWebService.GetInstance().CallProcessActiveAccountCode(delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
		{
			JsonObjectHelper pCode = pResponse.Passed() ? RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse) : null;
			bool bPassed = pCode != null && !string.IsNullOrEmpty(pCode.GetString("code"));
			if (bPassed)
			{
				m_bCodeUsed = false;
				long iCreated = pCode.GetLong("created", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				PlayerPrefs.SetString(PREFS_CODE, pCode.GetString("code"));
				PlayerPrefs.SetString(PREFS_ACTIVATION, iCreated.ToString());
				PlayerPrefs.Save();
				SyncCodeToPopup(dCallback);
				return;
			}
			dCallback(bPassed);
		});
	}

	/// <summary>
	/// The popup reads the code from the player's custom data (account_code), which the account sync
	/// brings from the server; the open popup is given it at once. dCallback(true) then.
	/// </summary>
	private static void SyncCodeToPopup(Action<bool> dCallback)
	{
		PlayerDataManager.GetInstance().SyncAccount(delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
		{
			DownloadMobilePopup pPopup = UIPopupManager.GetPopup<DownloadMobilePopup>(true);
			if (pPopup != null)
			{
				pPopup.SetCode(PlayerDataManager.GetPlayerCustomData("account_code"));
			}
			dCallback(true);
		});
	}

	/// <summary>
	/// Asks the server about the active code. dCallback(true) when the status is known: then
	/// IsCodeUsed tells whether another device took the account; a code the server no longer knows
	/// or has cancelled is forgotten.
	/// </summary>
	public static void RequestCodeStatus(Action<bool> dCallback)
	{
		if (!DidCodeActiveRequest())
		{
			m_bCodeUsed = false;
			dCallback(true);
			return;
		}
		if (!IsServiceReady(dCallback))
		{
			return;
		}

		GameWebService.GetInstance().CallRequestCodeStatus(PlayerPrefs.GetString(PREFS_CODE), delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
		{
			if (pResponse.Passed())
			{
				string sStatus = RenrenorGameWebServiceBase.GetJsonObjectResult(pResponse).GetString("status");
				m_bCodeUsed = sStatus == STATUS_USED;
				if (sStatus == STATUS_INACTIVE)
				{
					ForgetCode();
				}
				dCallback(true);
			}
			else if (IsCodeUnknown(pResponse))
			{
				m_bCodeUsed = false;
				ForgetCode();
				dCallback(true);
			}
			else
			{
				dCallback(false);
			}
		});
	}

	/// <summary>
	/// Cancels the active code; fails when the code was already used on another device.
	/// </summary>
	public static void RequestCodeCancel(Action<bool> dCallback)
	{
		if (!DidCodeActiveRequest())
		{
			dCallback(true);
			return;
		}
		if (!IsServiceReady(dCallback))
		{
			return;
		}

		GameWebService.GetInstance().CallProcessDeactiveAccountCode(PlayerPrefs.GetString(PREFS_CODE), delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
		{
			bool bPassed = pResponse.Passed() || IsCodeUnknown(pResponse);
			if (bPassed)
			{
				ForgetCode();
			}
			dCallback(bPassed);
		});
	}

	private static bool IsServiceReady(Action<bool> dCallback)
	{
		GameWebService pService = GameWebService.GetInstance();
		if (pService == null || !pService.IsReady())
		{
			dCallback(false);
			return false;
		}
		return true;
	}

	/// <summary>
	/// The server answers "not found" for a code it does not know.
	/// </summary>
	private static bool IsCodeUnknown(RenrenorWebRequestResponse pResponse)
	{
		return pResponse.sResponse != null && pResponse.sResponse.StartsWith(ERROR_NOT_FOUND);
	}

	private static void ForgetCode()
	{
		PlayerPrefs.DeleteKey(PREFS_CODE);
		PlayerPrefs.DeleteKey(PREFS_ACTIVATION);
		PlayerPrefs.Save();
	}

	#endregion
	#region Download page

	public static DownloadMobilePopup ShowDownloadPopup()
	{
		return UIPopupManager.OpenPopup<DownloadMobilePopup>();
	}

	public static void SetDownloadPageInCooldown()
	{
		UnityPrefs.CooldownPrefs.SetCooldown(COOLDOWN_DOWNLOAD_PAGE);
	}

	/// <summary>
	/// On the web, shows the download page unless it was shown within the ServerDefs cooldown, and
	/// runs dOnDone when it closes; otherwise runs dOnDone at once.
	/// </summary>
	public static void ShowDownloadPopupWithCooldown(Action dOnDone)
	{
		int iCooldown = (int)GameServerDefs.GetData().GetShowDownloadPageCooldown();
		if (GameUtility.IsWebPlatform() && !UnityPrefs.CooldownPrefs.IsInCooldown(COOLDOWN_DOWNLOAD_PAGE, iCooldown))
		{
			DownloadMobilePopup pPopup = ShowDownloadPopup();
			if (pPopup != null)
			{
				pPopup.SetOnCloseDelegate(dOnDone);
				return;
			}
		}

		if (dOnDone != null)
		{
			dOnDone();
		}
	}

	#endregion
}
