/*
 * Fills a scroll view with one pooled RenrenorFbUserDataUI row per friend after a login event, and
 * empties it on a logout event. Awake subscribes both handlers and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Solmevio.Trigger;
using Solmevio.Social.Facebook;

public class GetFriendsFromPlayer : MonoBehaviour 
{
	[SerializeField]
	private RenrenorFacebook m_pFacebook;
	[SerializeField]
	private ScrollRect m_pScrollRect;
	[SerializeField]
	private RenrenorFbUserDataUI m_pRenrenorFbUserDataUIPrefab;

	[SerializeField]
	private Solmevio.Spawnpool.SpawnPool m_pSpawnPool;

	protected virtual void Awake()
	{
		RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGIN", OnFbLogin);
		RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGOUT", OnFbLogout);
	}

	protected virtual void OnDestroy()
	{
		RenrenorTriggerManager.RemoveEvent("OKTLIB_ON_FB_LOGIN", OnFbLogin);
		RenrenorTriggerManager.RemoveEvent("OKTLIB_ON_FB_LOGOUT", OnFbLogout);
	}

	private void OnFbLogin(RenrenorTriggerEvent pEvent)
	{
		m_pFacebook.GetFriendsModule().GetFriends(OnGetFriends, true);
	}

	private void OnGetFriends(FBUserData[] lFBUserData)
	{
		if (lFBUserData != null)
		{
			foreach (FBUserData pFBUserData in lFBUserData)
			{
				RenrenorFbUserDataUI poktFbUserDataUI = m_pSpawnPool.Spawn<RenrenorFbUserDataUI>();
				RectTransform pRectFbUserDataUI = poktFbUserDataUI.GetComponent<RectTransform>();
				// Rows go under the scroll view's content, which is where the logout handler looks
				// for them.
				pRectFbUserDataUI.SetParent(m_pScrollRect.content);

				poktFbUserDataUI.SetFBUserData(pFBUserData);
			}
		}
	}

	private void OnFbLogout(RenrenorTriggerEvent pEvent)
	{
		List<RectTransform> pChildList = new List<RectTransform>();
		// Children are copied out first because detaching changes the hierarchy being walked. Each
		// child must be a RectTransform, or the cast in the loop throws.
		foreach (RectTransform child in m_pScrollRect.content)
		{
			pChildList.Add(child);
		}

		// Detaching empties the content at once, since Destroy only takes effect at the end of the
		// frame.
		m_pScrollRect.content.DetachChildren();
		foreach (RectTransform child in pChildList)
		{
			Destroy(child.gameObject);
		}
	}
}
