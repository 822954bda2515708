/*
 * Drives a Facebook connect/disconnect button. The object destroys itself when Facebook is not
 * available. While enabled, it hooks the button click and the "OKTLIB_ON_FB_LOGIN" trigger, and
 * refreshes the button label every second. A login event starts a full account sync, and the sync
 * result either fires OnSyncAccountFinish or shows a retry popup.
 */
using Solmevio.Localization;
using Solmevio.Trigger;
using UnityEngine;

public class UIFacebookConnectButton : MonoBehaviour
{
	[SerializeField]
	private UIRenrenorButton				m_pRenrenorButton = null;

	[SerializeField]
	protected bool					m_bOnlyLogin = false;

	protected virtual void OnEnable()
	{
		if(!GameUtility.HasFacebook())
		{
			Destroy(gameObject);
			return;
		}
		
		// Update Facebook Button Text
		UpdateFacebookButton();

		if(m_pRenrenorButton != null)
		{
			// Add OnClick Event
			EventDelegate.Add(m_pRenrenorButton.onClick, new EventDelegate.Callback(OnFacebookButtonPressed));
			
			// Add Facebook Login Event
			RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGIN", OnEventFacebookLogin);

			// Started on every enable alongside the hooks, so the label keeps up with login state
			// changes that raise no event.
			StartCoroutine(UpdateFacebookButtonCoroutine());
		}
	}

	protected System.Collections.IEnumerator UpdateFacebookButtonCoroutine()
	{
		// The loop checks enabled, so it stops after the component is disabled even though the
		// coroutine itself is not stopped.
		while(enabled)
		{
			UpdateFacebookButton();
			yield return new WaitForSeconds(1f);
		}		
	}

	protected virtual void OnDisable()
	{
		if(m_pRenrenorButton != null)
		{
			EventDelegate.Remove(m_pRenrenorButton.onClick, new EventDelegate.Callback(OnFacebookButtonPressed));
			// Removes every trigger registered by this component, including the login event added
			// in OnEnable.
			RenrenorTriggerManager.RemoveEvent(this);
		}
	}

	/// <summary>
	/// Raises the facebook button pressed event.
	/// </summary>
	private void OnFacebookButtonPressed()
	{
		if(RenrenorDirect.Facebook == null || !RenrenorDirect.Facebook.IsLogged())
		{
			RenrenorDirect.Facebook.LoginExtra();
		}
		else
		{
			// With m_bOnlyLogin set, pressing the button while logged in does nothing.
			if(!m_bOnlyLogin)
			{
				RenrenorDirect.Facebook.LogoutExtra();
			}
		}
	}

	/// <summary>
	/// Updates the facebook button.
	/// </summary>
	private void UpdateFacebookButton()
	{
		if(m_pRenrenorButton != null && m_pRenrenorButton.m_pTextLabel != null)
		{
			if(RenrenorDirect.Facebook == null || !RenrenorDirect.Facebook.IsLogged())
			{
				m_pRenrenorButton.m_pTextLabel.LokakiID = (int)ID.ID_UI_MENU_CONNECT; // ID_UI_MENU_CONNECT
			}
			else
			{
				m_pRenrenorButton.m_pTextLabel.LokakiID = (int)ID.ID_UI_MENU_PROFILE_FACEBOOK_DISCONNECT; // ID_UI_MENU_PROFILE_FACEBOOK_DISCONNECT
			}
		}
	}

	/// <summary>
	/// On success it fires OnSyncAccountFinish with true and clears the web-service cache. On
	/// failure the popup's OK runs the sync again, while cancel logs out of Facebook and fires
	/// OnSyncAccountFinish with false.
	/// </summary>
	protected void OnSyncCompleted(bool bSuccess)
	{
		if (bSuccess)
		{
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnSyncAccountFinish, true);

			// Force reset the cache.
			GameWebService.GetInstance().CacheManager.ClearCache();
		}
		else
		{
			// Problem when login. Show notification
			GenericPopup.SpawnYesCancel(Lokaki.GetText((int)ID.ID_UI_MENU_FACEBOOK_LOGGIN_ERROR_HEADER), Lokaki.GetText((int)ID.ID_UI_MENU_FACEBOOK_LOGGIN_ERROR_BODY), Lokaki.GetText((int)ID.ID_UI_BUTTON_OK), null,
				delegate()
				{
					SyncAccountWithFacebook();
				},
				delegate()
				{
					RenrenorDirect.Facebook.Logout();
					RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnSyncAccountFinish, false);
				}
			);
		}
	}

	protected void OnEventFacebookLogin(RenrenorTriggerEvent pEvent)
	{
		// Update Facebook Button Text
		UpdateFacebookButton();

		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnSyncAccountStart);
		SyncAccountWithFacebook();
	}

	/// <summary>
	//  Fully syncing the data once the facebook login completed here.
	/// </summary>
	private void OnFacebookLoginProcessCompleted()
	{
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnSyncAccountFinish, true);
	}

	private void SyncAccountWithFacebook()
	{
		Solmevio.Patterns.SingletonClass<PlayerDataManager>.Instance.FullFacebookSync(OnSyncCompleted);
	}
}
