/*
 * Runs the login step of a coroutine tree. ExecuteStep calls AttemptLogin, which asks
 * PlayerDataManager.ProcessLogin whether the account needs synchronization. The step then reports
 * success either way and writes both output keys into the context. m_bNeedSync doubles as the
 * completion flag, so the wait ends as soon as it holds a value. SelectCountry is a separate
 * coroutine that opens a country popup when the loaded profile has no country set.
 */
using System;
using System.Collections;
using Solmevio.Patterns;
using Solmevio.CoroutineTrees;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;
using PlayerNameValidation;

public class AttemptLoginNode : BaseCoroutineNode
{
	/// <summary>
	/// Keys under which ExecuteStep publishes its results. Other nodes read them by the same
	/// strings: CreateAccountNode lists "HasAccount" as input and SyncAccountNode lists
	/// "NeedSynchronization".
	/// </summary>
	public const string CONTEXT_KEY_HAS_ACCOUNT			= "HasAccount";
	public const string CONTEXT_KEY_NEED_SYNCHRONIZATION	= "NeedSynchronization";
	
	protected bool m_bIsOnline						= false;
	/// <summary>
	/// Null means no answer yet; ExecuteStep polls it once per frame until AttemptLogin assigns it.
	/// </summary>
	protected bool?m_bNeedSync						= null;

	private bool m_bAccountFound					= false;


	protected bool m_bLoginError					= false;
	
	public override string[] OutputContextVariables
	{
		get
		{
			return new string[]
			{
				CONTEXT_KEY_HAS_ACCOUNT,
				CONTEXT_KEY_NEED_SYNCHRONIZATION,
			};
		}
	}
	
	public override string[] InputContextVariables
	{
		get
		{
			return new string[]{};
		}
	}
	
	public override string NodeDescription
	{
		get
		{
			return "Attempts to login to the game with the credentials of the device.";
		}
	}
	
	protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{

		AttemptLogin();
		
		// AttemptLogin assigns m_bNeedSync before it returns, so this loop ends as soon as that
		// value is present.
		while(m_bNeedSync == null)
		{
			yield return null;
		}
		
		// Both branches succeed and differ only in the flags they inject. ProcessLogin returning
		// true gives HasAccount false and NeedSynchronization true; returning false gives
		// HasAccount true and NeedSynchronization false.
		if(m_bNeedSync.Value == true)
		{
			m_bAccountFound = false;
			dNotifySuccess("Attempted to Login Result: Account need of synchronization!");
		}
		else
		{
			m_bAccountFound = true;
			dNotifySuccess("Attempted to Login Result: Account found doesn't need synchronization!");

		}

		InjectInContext(pContext, CONTEXT_KEY_HAS_ACCOUNT, m_bAccountFound);
		InjectInContext(pContext, CONTEXT_KEY_NEED_SYNCHRONIZATION, m_bNeedSync);
	}
	
	protected void AttemptLogin()
	{
		m_bNeedSync	= false;
		m_bNeedSync = PlayerDataManager.GetInstance().ProcessLogin();

		m_bAccountFound = true;
	}

	protected IEnumerator SelectCountry()
	{

		bool bForceSelectCountry = false;
		if (PlayerDataManager.GetData() != null)
		{
			int iCountry = PlayerDataManager.Data.ProfileData.CountryId;
			// A CountryId of zero or below counts as no country chosen and forces the popup.
			if (iCountry <= 0)
			{
				bForceSelectCountry = true;
			}
		}
		
		if (bForceSelectCountry)
		{
			
			SelectCountryPopup pPopup = UIPopupManager.OpenPopup<SelectCountryPopup>();
			if (pPopup != null)
			{
				pPopup.SetCloseButtonVisible(false);
				
				// Waits until the popup is both closed and no longer animating before the
				// coroutine ends.
				while (pPopup.IsOpen() || pPopup.IsAnimating())
				{
					yield return null;
				}
				Debug.Log("blzz");
			}
		}
	}
}
