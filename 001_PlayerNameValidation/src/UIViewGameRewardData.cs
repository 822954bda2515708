/*
 * Displays one reward: title, description, a remaining-time label, a fixed pool of item views
 * cloned from a sample, and one of three state contents (loading, collected, available).
 * SetRewardData fills everything and Refresh repeats it with the stored data. The collect button
 * starts collection on the data. The START_COLLECT and FINISH_COLLECT triggers, filtered by
 * IsEventOnMe, show the loading state and then refresh from the updated data. Update keeps the
 * remaining time current every frame.
 */
using UnityEngine;
using Solmevio.RewardCenter;
using Solmevio.Componentes;
using Solmevio.Localization;
using Solmevio.Utils;
using Solmevio.Trigger;

public class UIViewGameRewardData : AutoReferenceMonoBehaviour
{
    [SerializeField]
    protected UIRenrenorLabel m_labelTitle;

    [SerializeField]
    protected UIRenrenorLabel m_labelDescription;

    [SerializeField]
    protected UIRenrenorButton m_buttonCollect;

    [SerializeField]
    protected UIRenrenorLabel m_labelRemainingTime;

    [Header("Reward Item")]
    [SerializeField]
    protected UIViewGameRewardDataItem m_pSampleRewardItemView; //What the reward item should look like

    [SerializeField]
    protected UIGrid m_gridRewards; //Where to show reward items in

    /// <summary>
    /// Fixes the pool size once; negative values count as 0 and rewards past this count are not
    /// shown.
    /// </summary>
    [SerializeField]
    [Tooltip("Max amount of reward items that can be displayed in UI")]
    protected int m_iMaxRewardAmount;

    [Header("States")]
    [SerializeField]
    [Tooltip("Where to place the 'loading' gif")]
    protected Transform m_tContentLoading;

    [Tooltip("What to show when 'collected' this reward")]
    [SerializeField]
    protected Transform m_tContentCollected;

    [Tooltip("What to show when can click 'collect' button")]
    [SerializeField]
    protected Transform m_tContentAvailable;
   
    protected UIViewGameRewardDataItem[] m_vItemViews;
    protected RewardData m_pRewardData;
    protected RenrenorContentSwitch m_pContentSwitch;

    /// <summary>
    /// These triggers fire for any reward; the handlers act only on events carrying this view's
    /// data.
    /// </summary>
    protected void OnEnable()
    {
        RenrenorTriggerManager.AddEvent(REWARD_EVENT.START_COLLECT, OnItemCollectStart);
        RenrenorTriggerManager.AddEvent(REWARD_EVENT.FINISH_COLLECT, OnItemCollectFinish);
    }

    protected void Update()
    {
        UpdateRemainingTime();
    }

    protected void OnDisable()
    {
        RenrenorTriggerManager.RemoveEvent(this);
    }

    /// <summary>
    /// Built lazily from the three state transforms that SetRewardData and SetLoadingVisible choose
    /// between.
    /// </summary>
    protected RenrenorContentSwitch GetContentSwitch()
    {
        if (m_pContentSwitch == null)
        {
            m_pContentSwitch = new RenrenorContentSwitch();
            m_pContentSwitch.Add(m_tContentLoading);
            m_pContentSwitch.Add(m_tContentCollected);
            m_pContentSwitch.Add(m_tContentAvailable);
        }

        return m_pContentSwitch;
    }

    public void Refresh()
    {
        SetRewardData(m_pRewardData);
    }

    /// <summary>
    /// A null value is stored but leaves the widgets as they were. Otherwise the state follows
    /// IsCollected: collected shows m_tContentCollected, anything else m_tContentAvailable.
    /// </summary>
    public void SetRewardData(RewardData pRewardData)
    {
        m_pRewardData = pRewardData;

        if (pRewardData != null)
        {
            //Setup Title and Descriptions
            if (m_labelTitle != null)
            {
                m_labelTitle.text = pRewardData.GetTitle();
            }

            if (m_labelDescription != null)
            {
                m_labelDescription.text = pRewardData.GetDescription();
            }

            UpdateRemainingTime();

            //Setup reward items
            SetItems(pRewardData.GetRewardsAll());

            //Update button state
            if (pRewardData.IsCollected())
            {
                GetContentSwitch().SetEnabled(m_tContentCollected);
            }
            else
            {
                GetContentSwitch().SetEnabled(m_tContentAvailable, false);
            }
        }
    }

    public RewardData GetRewardData()
    {
        return m_pRewardData;
    }

    /// <summary>
    /// With no data the label is hidden; otherwise it shows the remaining seconds through
    /// GameUtility.ToDateFormat, or the localized 'Always available' text when there is no
    /// expiration.
    /// </summary>
    public void UpdateRemainingTime()
    {
        if (m_labelRemainingTime == null)
        {
            return;
        }

        bool bVisible = false;

        if (m_pRewardData != null)
        {
            bVisible = true;

            string sText;
            if (m_pRewardData.HasExpiration())
            {
                long iSeconds = m_pRewardData.GetRemainingTime();
                sText = GameUtility.ToDateFormat(iSeconds);
            }
            else
            {
                sText = Lokaki.GetText("Always available");
            }

            m_labelRemainingTime.text = sText;
        }

        m_labelRemainingTime.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Builds the pool once: e.g. a maximum of 4 gives four hidden clones under the grid, or under
    /// this object if no grid is set. Without a sample the array keeps only null entries, which
    /// SetItems skips. The sample itself is hidden so it never appears among the items.
    /// </summary>
    protected void CreateItemViews()
    {
        if (m_vItemViews != null)
        {
            //Already created
            return;
        }

        int iAmount = Mathf.Max(0, m_iMaxRewardAmount);
        m_vItemViews = new UIViewGameRewardDataItem[iAmount];

        if (m_pSampleRewardItemView != null)
        {
            m_pSampleRewardItemView.gameObject.SetActive(false);

            Transform tParentItemViews;

            if (m_gridRewards != null)
            {
                tParentItemViews = m_gridRewards.transform;
            }
            else
            {
                tParentItemViews = transform;
            }

            for (int i = 0; i < m_vItemViews.Length; i++)
            {
                UIViewGameRewardDataItem pItemView = Instantiate(m_pSampleRewardItemView);           
                Transform tTransform = pItemView.transform;
                RenrenorNGUITools.Reparent(tParentItemViews, tTransform);

                m_vItemViews[i] = pItemView;

                pItemView.gameObject.SetActive(false); 
            }
        }
    }

    /// <summary>
    /// Maps rewards to views by index, e.g. 4 views and 2 rewards show views 0 and 1 and hide 2 and
    /// 3. Rewards beyond the pool are ignored.
    /// </summary>
    public void SetItems(RewardDataItem[] vRewardDataItem)
    {
        CreateItemViews();

        if (m_vItemViews.Length == 0)
        {
            return;
        }

        for (int i = 0; i < m_vItemViews.Length; i++)
        {
            UIViewGameRewardDataItem pItemView = m_vItemViews[i];

            if (pItemView != null)
            {
                bool bActive = false;
 
                //setup reward
                if (i<0 || i>=vRewardDataItem.Length)
                {
                    //Outside array bounds
                }
                else
                {
                    bActive = true;
                    // An entry of another type still activates its view, which keeps whatever item
                    // it showed before, and logs a warning.
                    GameRewardDataItem pRewardItem = vRewardDataItem[i] as GameRewardDataItem;
                    
                    if (pRewardItem != null)
                    {
                        pItemView.SetRewardDataItem(pRewardItem);
                    }
                    else
                    {
                        Debug.LogWarning("reward data must be GameRewardDataItem!", pItemView);
                    }
                }

                pItemView.gameObject.SetActive(bActive);
            }
        }

        // Repositions after the active flags change so the grid lays out the new set of active
        // items.
        if (m_gridRewards != null)
        {
            m_gridRewards.Reposition();
        }
    }

    /// <summary>
    /// Only starts collection on the data; the view changes when the START_COLLECT and
    /// FINISH_COLLECT triggers arrive.
    /// </summary>
    public void OnClickCollect()
    {
        if (m_pRewardData != null)
        {
            m_pRewardData.DoCollectStart();
        }
    }

    /// <summary>
    /// Showing loads an animated sprite under m_tContentLoading and picks the loading state; hiding
    /// passes null to the switch, and OnItemCollectFinish then calls Refresh so SetRewardData picks
    /// the final state.
    /// </summary>
    protected void SetLoadingVisible(bool bVisible)
    {
        if (bVisible)
        {
            //Load an animated sprite
            UISpriteAnimation uiAni = LoadingUtility.InitSprite(this, m_tContentLoading);

            if (uiAni != null)
            {
                uiAni.GetSprite().cachedTransform.SetParent(m_tContentLoading, false);
            }

            LoadingUtility.SetVisible(this, true, false);
            GetContentSwitch().SetEnabled(m_tContentLoading);
        }
        else
        {
            LoadingUtility.SetVisible(this, false, false);
            GetContentSwitch().SetEnabled(null);
        }
    }

    /// <summary>
    /// Matches by reference against the RewardData carried by the event.
    /// </summary>
    public bool IsEventOnMe(RenrenorTriggerEvent pEvent)
    {
        RewardData pData = pEvent.GetParam<RewardData>();
        return m_pRewardData == pData;
    }

    protected void OnItemCollectStart(RenrenorTriggerEvent pEvent)
    {
        if (IsEventOnMe(pEvent))
        {
            SetLoadingVisible(true);
        }
    }

    protected void OnItemCollectFinish(RenrenorTriggerEvent pEvent)
    {
        if (IsEventOnMe(pEvent))
        {
            SetLoadingVisible(false);
            Refresh();
        }
    }
}
