/*
 * Gates play on a code-activation check through GameWebPlatformUtility. With no active code
 * request, the node succeeds at once. Otherwise it requests the code status and polls m_bPassed
 * until OnCallbackStatus sets it. A used code ends in failure after a transfer popup closes.
 * Expired activation time ends in success. Remaining time shows a download or transfer popup
 * instead.
 */
using System;
using System.Collections;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;

public class CheckAccountCodeNode : BaseCoroutineNode
{
	protected bool? m_bPassed;
	
	public override string[] InputContextVariables
	{
		get
		{
			return new string[] {};
		}
	}
	
	public override string[] OutputContextVariables
	{
		get
		{
			return new string[] {};
		}
	}
	
	public override string NodeDescription
	{
		get
		{
			return "Checks if player is allowed to play with using code.";
		}
	}
	
	
	protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{
		if (GameWebPlatformUtility.DidCodeActiveRequest())
		{
			// Cleared before the request so a result left from an earlier run cannot end the wait
			// early.
			m_bPassed = null;
			GameWebPlatformUtility.RequestCodeStatus(OnCallbackStatus);
			while(m_bPassed == null)
			{
				yield return null;
			}
			
			if(m_bPassed.Value == true)
			{
				if (GameWebPlatformUtility.IsCodeUsed())
				{
					// The no-ask-restart flag is set before the popup, and failure is reported
					// only after the popup's close animation finishes.
					ScenePreload.m_bNoAskRestart = true;
					GenericPopup popup = ShowTransferInfoPopup();
					yield return new WaitForRenrenorPanelCloseAnimation(popup);
					dNotifyFailure("account is already in another place.");
				}
				else
				{
					float fRemaining = GameWebPlatformUtility.GetCodeActivationRemainingTime();
					// Any remaining activation time above zero keeps the player on a popup; zero
					// or less counts as expired and lets the step succeed.
					if (fRemaining > 0f)
					{
						if (GameUtility.IsWebPlatform())
						{
							DownloadMobilePopup popup = GameWebPlatformUtility.ShowDownloadPopup();
							yield return new WaitForRenrenorPanelCloseAnimation(popup);
						}
						else
						{
							GenericPopup popup = ShowTransferInfoPopup();
							if (popup)
							{
								// Hides the close button and sets a custom close with a null
								// handler on the transfer popup.
								popup.SetCloseButtonVisible(false);
								popup.SetCustomClose(true, null);
							}
						}
					}
					else
					{
						dNotifySuccess("saved player");
					}
				}
			}
			else
			{
				dNotifyFailure("failed to check status.");
			}
		}
		else
		{
			dNotifySuccess("skip code check");
		}
	}
	
	/// <summary>
	/// Passed to RequestCodeStatus; any bool it receives ends the polling loop, and only true
	/// continues to the code-used check.
	/// </summary>
	protected void OnCallbackStatus(bool bSuccess)
	{
		m_bPassed = bSuccess;
	}
	
	protected GenericPopup ShowTransferInfoPopup()
	{
		return GenericPopup.SpawnConfirm(Lokaki.GetText(Texts.TEXT_ID.LBL_LOGIN_ALERT), Lokaki.GetText(Texts.TEXT_ID.GEN_SYNC_TEXT_03), null);
	}
}
