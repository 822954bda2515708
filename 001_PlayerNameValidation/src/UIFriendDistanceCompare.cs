/*
 * Draws friends as markers along a horizontal distance bar, placed relative to the player's
 * current run distance. On enable it may fetch the friends leaderboard, remove the local player,
 * sort the rest by best run and spawn one pooled view per friend. The setters for distance, pivot,
 * visible span and friends only raise m_bChanged, and Update then repositions the markers at most
 * once per frame. While enabled, distance updates arrive through GameManager.OnDistanceUpdated; an
 * account sync that reports a change schedules a new request for the next enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Spawnpool;
using Solmevio.Web;
using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;
using UnityEngine;

public class UIFriendDistanceCompare : AutoReferenceMonoBehaviour
{
	[SerializeField]
	protected UIWidget 					m_pContainer;

	[SerializeField]
	protected Transform 				m_tFriendsParent;

	[SerializeField]
	protected UIWidget					m_pPlayerPivot;

	[SerializeField]
	protected SpawnPool					m_poolProfileDataView;

	[SerializeField]
	protected UIRenrenorSprite				m_spriteBarBackground;

	/// <summary>
	/// Sorted ascending by BestRun once set; the views array is index-aligned with it, with null
	/// slots wherever the pool spawned nothing.
	/// </summary>
	protected ProfileData[]				m_vFriends;
	protected UIViewProfileData[]		m_vFriendsView;

	protected float						m_fPlayerPivot;

	protected float						m_fCurrentDistance;

	protected float						m_fLineVisibleDistance;

	protected bool						m_bChanged;

	protected bool						m_bNeedRequest;

	protected void Awake()
	{
		m_bNeedRequest = true;

		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSyncAccountFinish, OnSyncAccountFinish);
	}

	protected void OnEnable()
	{
		GameManager.OnDistanceUpdated += OnDistanceUpdated;

		if (TutorialHelper.IsTutorialPlatform())
		{
			SetContentVisible(false);
		}
		else
		{

			// The flag is cleared even when server data is missing, so in that case no request
			// happens until a later sync sets it again.
			if (m_bNeedRequest)
			{
				m_bNeedRequest = false;	

				if( GameServerDefs.GetData() != null )
				{
					SetLineVisibleDistance(GameServerDefs.GetData().GetGameplayHUDLineVisibleDistance());
					SetPlayerPivot(GameServerDefs.GetData().GetGameplayHUDPlayerPivot());
					
					RequestFriendsData();
				}
			}

			RefreshFriends();
		}
	}

	protected void Update()
	{
		if (m_bChanged)
		{
			m_bChanged = false;
			RepositionItems();
		}
	}

	protected void OnDisable()
	{
		GameManager.OnDistanceUpdated -= OnDistanceUpdated;
	}

	protected void OnDestroy()
	{
		RenrenorTriggerManager.RemoveEvent(this);
	}

	public void RefreshFriends()
	{
		// ClearFriends nulls the field, but the array reference has already been passed, so the
		// same friends are respawned.
		SetFriends(m_vFriends);
	}

	public void ClearFriends()
	{
		if (m_poolProfileDataView != null)
		{
			m_poolProfileDataView.DespawnAll();
		}

		m_vFriends = null;
		m_vFriendsView = null;
	}

	public void SetFriends(ProfileData[] vProfileData)
	{
		ClearFriends();

		if (m_tFriendsParent == null) { return; }
		if (m_poolProfileDataView == null) { return; }

		if (vProfileData == null || vProfileData.Length == 0)
		{
			SetContentVisible(false);
		}
		else
		{
			if (!TutorialHelper.IsTutorialPlatform())
			{
				SetContentVisible(true);
			}

			m_vFriendsView = new UIViewProfileData[vProfileData.Length];

			// Sorts the caller's array in place, so the lowest best runs come first;
			// RepositionItems relies on this order.
			System.Array.Sort(vProfileData, 
				delegate(ProfileData x, ProfileData y) { return x.BestRun.CompareTo(y.BestRun); }
			);

			for (int i = 0; i < vProfileData.Length; i++)
			{
				ProfileData pData = vProfileData[i];

				UIViewProfileData item = m_poolProfileDataView.Spawn<UIViewProfileData>(null, null);
				if (item != null)
				{
					item.SetData(pData);

					RenrenorNGUITools.Reparent(m_tFriendsParent, item.transform);

					// Toggling off and on makes the item run its OnDisable and OnEnable again
					// after reparenting.
					item.gameObject.SetActive(false);
					item.gameObject.SetActive(true);

					m_vFriendsView[i] = item;
				}
			}

			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnFriendDistanceCompareSetFriends, m_vFriendsView);

			m_vFriends = vProfileData;
		}

		m_bChanged = true;
	}

	public void SetPlayerPivot(float fPercent)
	{
		m_fPlayerPivot = fPercent;

		m_bChanged = true;

		if (m_pPlayerPivot != null)
		{
			Vector3 pos = m_pPlayerPivot.GetStartPosition();
			pos.x = GetLineDistanceAt(fPercent);

			m_pPlayerPivot.cachedTransform.localPosition = pos;
		}
	}

	public void SetPlayerDistance(float fDistance)
	{
		m_fCurrentDistance = fDistance;

		m_bChanged = true;
	}

	public void SetLineVisibleDistance(float fDistance)
	{
		m_fLineVisibleDistance = fDistance;

		m_bChanged = true;
	}

	public float GetLinePositionAt(float fDistance)
	{
		float fRes = 0.0f;

		if (m_spriteBarBackground != null)
		{
			// Example: distance 500, visible distance 1000 and a 400-wide bar give 0.5 × 400 =
			// 200.
			float fRatio = fDistance / m_fLineVisibleDistance;

			fRes = m_spriteBarBackground.width * fRatio;
		}

		return fRes;
	}

	public float GetLineDistanceAt(float fRatio)
	{
		float fRes = 0.0f;

		if (m_spriteBarBackground != null)
		{
			// The visible distance cancels out, so this is fRatio × bar width; pivot 0.25 on a
			// 400-wide bar gives 100.
			fRes = fRatio * m_fLineVisibleDistance * (m_spriteBarBackground.width / m_fLineVisibleDistance);
		}

		return fRes;
	}

	protected void RepositionItems()
	{
		float fPlayerPivotPosition = GetLineDistanceAt(m_fPlayerPivot);

		Vector3 v3Pos;

		float fPlayerPosition = GetLinePositionAt(m_fCurrentDistance);

		if (m_vFriendsView != null)
		{
			int iCounter = 1; //this strange counter will allways keep the first friend at better position visible
			for (int i = 0; i < m_vFriendsView.Length; i++)
			{
				UIViewProfileData item = m_vFriendsView[i];
				if (item != null)
				{
					ProfileData pData = item.GetProfileData();
					if (pData != null)
					{
						Transform itemTransform = item.transform;

						float fDistancePosition = GetLinePositionAt(pData.BestRun);

						v3Pos = itemTransform.localPosition;

						// Offsets each friend from the pivot by how far their best run is from the
						// player: pivot 100, friend 200 and player 120 give 180, to the right of
						// the pivot, so the friend is still ahead.
						v3Pos.x = fPlayerPivotPosition + fDistancePosition - fPlayerPosition;

						bool bBackgroundSpriteVisible = false;

						//friends are past the max line
						if (v3Pos.x >= fPlayerPivotPosition)
						{
							// Because friends are sorted ascending, the first one at or past the
							// pivot is the nearest friend ahead, and only that one shows its
							// background; later ones drive the counter negative.
							if ((iCounter -= 1) >= 0)
							{
								bBackgroundSpriteVisible = true;
							}
						}

						item.SetContentImageVisbile(bBackgroundSpriteVisible);

						itemTransform.localPosition = v3Pos;
					}
				}
			}
		}
	}

	public float GetPlayerPivot()
	{
		return m_fPlayerPivot;
	}

	public float GetCurrentDistance()
	{
		return m_fCurrentDistance;
	}

	public float GetLineVisibleDistance()
	{
		return m_fLineVisibleDistance;
	}

	public void SetContentVisible(bool bVisible)
	{
		if (m_pContainer != null)
		{
			m_pContainer.gameObject.SetActive(bVisible);
		}
	}

	public void RequestFriendsData()
	{
		// Clears the current markers and hides the content before the request, so stale friends
		// are not shown while waiting.
		SetFriends(null);

		if (SingletonComponent<Solmevio.Web.RenrenorWebServiceBase>.HasInstance())
		{
			GameWebService.GetInstance().CallRequestFriendsLeaderboard(OnRequestFriendsData);
		}
	}


	protected void OnRequestFriendsData(Solmevio.Web.RenrenorWebRequestData pRequest, Solmevio.Web.RenrenorWebRequestResponse pResponse)
	{
		if (pResponse.Passed())
		{
			JsonObjectHelper		pJson	= Solmevio.Web.RenrenorGameWebServiceBase.GetJsonObjectResponse(pResponse);
			if (pJson != null)
			{
				// Friends come from the "result" array; a failed response or a missing array
				// leaves the cleared state in place.
				ArrayList pList = pJson.ToArray("result");
				if (pList != null)
				{
					ProfileData[] vPlayers = PersistentData.LoadFromJsonArray<ProfileData>(pList);

					vPlayers = RemoveSelfFromFriends(vPlayers);

					SetFriends(vPlayers);
				}
			}
		}
	}

	protected ProfileData[] RemoveSelfFromFriends(ProfileData[] vPlayers)
	{
		if (vPlayers == null)
		{
			return null;
		}

		// Builds a new array that leaves out every entry IsSamePlayer matches against the local
		// profile; the input array is not changed.
		ProfileData pProfile = SingletonComponent<Profile>.GetInstance().ProfileData;
		
		List<ProfileData> list = new List<ProfileData>(vPlayers.Length);

		for (int i = 0; i < vPlayers.Length; i++)
		{
			if (vPlayers[i].IsSamePlayer(pProfile))	
			{
				continue;
			}
			
			list.Add(vPlayers[i]);
		}
		
		return list.ToArray();
	}

	protected void OnDistanceUpdated(int iDistance)
	{
		SetPlayerDistance(iDistance);
	}

	protected void OnSyncAccountFinish(RenrenorTriggerEvent pEvent)
	{
		// Only a sync that reports a change forces a refetch, and it takes effect on the next
		// OnEnable, not immediately.
		bool bChanged = pEvent.GetParam<bool>(0);

		if (bChanged)
		{
			m_bNeedRequest = true;
		}
	}
}
