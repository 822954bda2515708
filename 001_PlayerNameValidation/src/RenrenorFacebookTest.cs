/*
 * Test harness for a RenrenorFacebook on the same object. Buttons call Login and Logout, toggles
 * mirror the init and login state, and a completed login goes on to fill a user data panel with
 * the player's own profile.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.Trigger;
using Solmevio.Social.Facebook;

public class RenrenorFacebookTest : MonoBehaviour 
{
	private const string DEBUG_TITLE = "[RenrenorFacebookTest]: ";

	[SerializeField]
	private Toggle m_pFbInitToggle;
	[SerializeField]
	private Toggle m_pFbLoginToggle;
	[SerializeField]
	private string[] m_lPermissions = new string[] { };
	[SerializeField]
	private RenrenorFbUserDataUI m_pPlayerFBUserData;

	private RenrenorFacebook m_pFacebook;

	protected virtual void Awake()
	{
		// RenrenorFacebook must be on the same GameObject, or Update will fail on a null reference.
		m_pFacebook = GetComponent<RenrenorFacebook>();
		RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_INIT", OnFacebookInit);
	}

	protected virtual void Update()
	{
		if (m_pFbLoginToggle != null) {
			// Polled every frame, so the toggle follows the login state however that state
			// changes.
			m_pFbLoginToggle.isOn = m_pFacebook.IsLogged ();
		}
	}

	private void OnFacebookInit(RenrenorTriggerEvent pEvent)
	{
		if (m_pFbInitToggle != null) {
			m_pFbInitToggle.isOn = true;
		}
	}

	public void Login()
	{
		// An empty permission array sends an empty string.
		m_pFacebook.Login(string.Join(",", m_lPermissions), OnLogin);
	}

	private void OnLogin(int iSuccess, string sError)
	{
		Debug.Log("Success: " + iSuccess + " Result:" + sError);
		// The player's info is requested after any login reply, successful or not; the answer
		// arrives in OnPlayerFbInfoObtained.
		m_pFacebook.GetPlayerFbInfo(OnPlayerFbInfoObtained, "me");
	}

	private void OnPlayerFbInfoObtained(int iSuccess, FBUserData pPlayerFbUserInfo)
	{
		if (iSuccess > 0)
		{
			m_pPlayerFBUserData.SetFBUserData(pPlayerFbUserInfo);
		}
		else
		{
			Debug.LogWarning(DEBUG_TITLE + "Failed to retrieve data from Player!");
		}
	}

	public void Logout()
	{
		if (m_pFacebook.IsLogged())
		{
			m_pFacebook.Logout();
		}
		else
		{
			Debug.LogWarning(DEBUG_TITLE + "You are not logged in!");
		}
	}
}
