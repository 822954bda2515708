/*
 * Shows the player's rewards as a scrolling list of pooled item views, filled from the
 * RewardManager singleton. Waking empties the pool. AfterWake then fills the list and subscribes
 * OnChangeData to the RewardChange event, so each change refetches all rewards and rebuilds the
 * list. OnSleep removes that subscription. SetGameRewardData is the one place views are spawned,
 * and it clears first, so repeated calls do not stack duplicate items.
 */
using UnityEngine;

using Solmevio.Patterns;
using Solmevio.Spawnpool;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.RewardCenter;

public class RewardCenterPopup : GameBasePopup
{
	// Inspector Variables
	// ================================

    [Header("RewardCenterPopup")]
    [SerializeField]
    [Tooltip("Active: 1+ messages, deactivate: No message")]
    protected UIRenrenorToggledObjects m_pRewardsContent;

    [Header("Scroll Stuff")]
    [SerializeField]
    protected UIScrollView m_scrollItemsView;

    [SerializeField]
    protected SpawnPool m_poolRewardItem;

    [SerializeField]
    protected UITable m_tableRewardItem;

    // Member Variables
    // ================================

    // Content Data
    protected RewardData[] m_vRewardData;
	
	// Member Methods - MonoBehaviour
    // ================================
    
    // Native Callbacks
    // --------------------------------

    protected override void OnWake()
    {
        base.OnWake();

        // Despawns any pooled views still active before AfterWake fills the list with fresh data.
        Clear();

        AdjustScrollViewDepth(m_scrollItemsView, 1);
    }

    protected override void AfterWake()
    {
        base.AfterWake();

        UpdateData();

        RenrenorTriggerManager.AddEvent((System.Enum)REWARD_EVENT.RewardChange, OnChangeData);
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        // Unregisters this popup's triggers, pairing with the AddEvent in AfterWake so a sleeping
        // popup stops rebuilding on reward changes.
        RenrenorTriggerManager.RemoveEvent(this);
    }

	// Member Methods - Data
    // ================================

    public void Clear()
    {
        if (m_poolRewardItem != null)
        {
            m_poolRewardItem.DespawnAll();
        }

        m_vRewardData = null;
    }

    public void SetGameRewardData(RewardData[] vRewardData)
    {
        Clear();

        // Keeps the caller's array reference itself, not a copy. Clear sets it back to null.
        m_vRewardData = vRewardData;

        // Null and empty arrays both take this branch: the content toggle goes off and no views
        // are spawned.
        if (vRewardData == null || vRewardData.Length <= 0)
        {
            if (m_pRewardsContent != null)
            {
                m_pRewardsContent.SetToggle(false);
            }
        }
        else
        {
            if (m_pRewardsContent != null)
            {
                m_pRewardsContent.SetToggle(true);
            }

            if (m_poolRewardItem != null && m_tableRewardItem != null)
            {
                Transform pGridTransform = m_tableRewardItem.transform;

                // Spawns one view per reward, in array order. If the pool returns null the loop
                // stops, so the remaining rewards are not shown; e.g. with 5 rewards and a pool
                // that fails on the 4th spawn, 3 views appear.
                for (int i = 0; i < m_vRewardData.Length; ++i)
                {
                    UIViewGameRewardData pView = m_poolRewardItem.Spawn<UIViewGameRewardData>(null);
                    if (pView != null)
                    {
                        // Cache Data
                        Transform pViewTransform = pView.transform;

                        // Set Data
                        pView.SetRewardData(m_vRewardData[i]);
                        
                        // Update Local Components
                        pView.gameObject.SetActive(true);

                        // Relink Hierarchy
                        RenrenorNGUITools.Reparent(pGridTransform, pViewTransform);
                    }
                    else
                    {
                        break;
                    }
                }

                // Reposition
                m_tableRewardItem.Reposition();

                // Reset Scroll Position
                m_scrollItemsView.gameObject.SetActive(false);
                m_scrollItemsView.gameObject.SetActive(true);
                m_scrollItemsView.ResetPosition();
            }
        }
    }

    protected void UpdateData()
    {
        // Fetch Data
        RewardData[] vRewardData = null;
        // Without a RewardManager instance the data stays null, which SetGameRewardData shows as
        // the empty state.
        if (SingletonClass<RewardManager>.HasInstance())
        {
            vRewardData = SingletonClass<RewardManager>.GetInstance().GetRewardAll();
        }

        // Set Data
        SetGameRewardData(vRewardData);
    }

    protected void OnChangeData(RenrenorTriggerEvent pEvent)
    {
        // Any RewardChange event refetches the whole reward list rather than using the event's
        // contents.
        UpdateData();
    }
}
