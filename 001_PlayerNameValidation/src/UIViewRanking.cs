/*
 * Shows a friends or global leaderboard in a pooled, scrollable list. A tab change or reconnection
 * sends a web request, and the reply is accepted only if its action matches the last one sent.
 * Rows are rebuilt from the reply, merged with the local player's best run, re-ranked and sorted.
 * A one-shot callback then scrolls to the player or the list edge. When the top or bottom marker
 * becomes visible, the next or previous page is fetched. Three content switches choose between the
 * failure, loading and list views, and between the empty, invite and connect Facebook items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solmevio;
using Solmevio.Patterns;
using Solmevio.Spawnpool;
using Solmevio.Web;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Social.Facebook;

public class UIViewRanking : AutoReferenceMonoBehaviour
{
    /// <summary>
    /// Pool that spawns one UIViewProfileData row per loaded player; ClearList despawns all of them
    /// together.
    /// </summary>
    [SerializeField] protected ManagedSpawnPool		    m_poolProfileData;
    [SerializeField] protected UIRenrenorTabManager		    m_tabManager;

    [Header("Scroll Stuff:")]
    [SerializeField] protected UIRenrenorScrollView          m_scrollPlayers;
    [SerializeField] protected UITable                  m_tablePlayer;
    /// <summary>
    /// Marker widgets at either end of the list. When one becomes visible it requests another page,
    /// and it also carries the loading animation shown while that page is fetched.
    /// </summary>
    [SerializeField] protected UIWidget                 m_pListTop;
    [SerializeField] protected UIWidget                 m_pListBottom;
    [SerializeField] protected UIRenrenorSpriteScrollForeground m_pScrollForeground;



    /// <summary>
    /// Its source is the local player's row, and it is cleared whenever the list is cleared.
    /// </summary>
    [SerializeField] protected UIRenrenorWidgetVisibilityLink    m_pFindMeContent;

    [Header("Contents: ContentScroll")]
    [SerializeField] protected Transform                m_tContentFailConnect;
    [SerializeField] protected Transform                m_tContentLoading;

    [SerializeField] protected Transform                m_tContentScrollList;

    [Header("Contents: ScrollFacebook")]
    [SerializeField] protected Transform                m_tContentItemEmpty;
    [SerializeField] protected Transform                m_tContentItemInviteFriend;
    [SerializeField] protected Transform                m_tContentItemConnect;

    /// <summary>
    /// Created lazily by the matching GetContentSwitch method; use those getters, not these fields.
    /// </summary>
    protected RenrenorContentSwitch m_pContentScroll;
    protected RenrenorContentSwitch m_pContentScrollFacebook;

    /// <summary>
    /// Spawned rows in display order, sorted by SortPlayerByRank after each page is added. The
    /// first and last entries supply the ranks used to page up and down.
    /// </summary>
    protected readonly List<UIViewProfileData> m_lViewProfile = new List<UIViewProfileData>(25);
    /// <summary>
    /// Action name of the latest leaderboard request. Replies carrying any other action are
    /// ignored.
    /// </summary>
    protected string m_sCurrentAct;
    
    /// <summary>
    /// One-shot callback run after the next page is added, then cleared. SetTab and the load-more
    /// requests each set it to their own follow-up.
    /// </summary>
    protected Action<ProfileData[]> m_delOnLoadPlayers;
    /// <summary>
    /// Scroll run when a drag ends. It is set by whichever edge marker last became visible and
    /// stays set until the other edge replaces it.
    /// </summary>
    protected Action m_delOnStopDrag;




    /// <summary>
    /// Names the edge markers and the Facebook items through GetNameForIndex so they take fixed
    /// places around the rank-named rows. It then hooks tab changes and prepares both loading
    /// markers hidden.
    /// </summary>
    protected void Start()
    {
        GameUtility.InitLoadingSprite(this, m_tContentLoading);

        if (m_pListTop != null)
        {
            // -5 gives 5 and "[00000005]", which orders before any row with a non-negative rank
            // (rank 0 gives "[00000010]").
            m_pListTop.name = GetNameForIndex(-5);
        }

        if (m_tContentItemInviteFriend != null)
        {
            m_tContentItemInviteFriend.name = GetNameForIndex(99999900);
        }

        if (m_tContentItemConnect != null)
        {
            m_tContentItemConnect.name = GetNameForIndex(99999901);
        }

        if (m_pListBottom != null)
        {
            m_pListBottom.name = GetNameForIndex(99999910);
        }


        if (m_tabManager != null)
        {
            m_tabManager.AddOntabChangeEvent(OnChangeTab);
        }

        InitScrollLoading(m_pListBottom);
        InitScrollLoading(m_pListTop);
    }

    /// <summary>
    /// Runs a connection check on each enable, so the current tab is requested again whenever the
    /// view reappears.
    /// </summary>
    protected void OnEnable()
    {
        CheckConnectionView();

        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnRetryConnectionStart, OnRetryConnectionStart );
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnRetryConnectionFinish, OnRetryConnectionFinish );
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnSyncAccountStart, OnSyncAccountStart );
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnSyncAccountFinish, OnSyncAccountFinish );
        RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnResultsAnimationEnded, OnResultsAnimationEnded );
    }

    protected void OnDisable()
    {
        // Drops every trigger registered for this object, which covers all five added in OnEnable.
        RenrenorTriggerManager.RemoveEvent(this);
    }

    public void OnClickFindMe()
    {
        DoFindMe();
    }

    public void OnClickRetry()
    {
        GameUtility.RetryConnection();
    }
        
    /// <summary>
    /// Called by the tab manager after it has switched, so SetTab is told not to update the tabs
    /// again. Reselecting the same tab does nothing.
    /// </summary>
    protected void OnChangeTab(int iTab, int iOldTab)
    {
		if(iTab == iOldTab)
		{
			return;
		}

        SetTab(iTab, false, false);

        if (iTab == 0)
        {
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTapFriendsRanking);
        }
        else if (iTab == 1)
        {
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTapGlobalRanking);
        }
    }

    /// <summary>
    /// Fetches the page above the first row. When the user lets go of the scroll it springs back to
    /// the first row.
    /// </summary>
    public void OnVisibleItemTop(bool bVisible)
    {
        if (bVisible)
        {
            RequestLoadMoreTop();
            m_delOnStopDrag = ScrollToFirst;
        }
    }

    public void OnVisibleItemBottom(bool bVisible)
    {
        if (bVisible)
        {
            RequestLoadMoreBottom();
            m_delOnStopDrag = ScrollToLast;
        }
    }

    /// <summary>
    /// Only the release of a drag (false) runs the stored edge scroll.
    /// </summary>
    public void OnScrollDrag(bool bDragging)
    {
        if (!bDragging && m_delOnStopDrag != null)
        {
            m_delOnStopDrag();
        }
    }




    /// <summary>
    /// The three scroll views are exclusive. SetEnabled on this switch shows one of them: failure,
    /// loading or list.
    /// </summary>
    protected RenrenorContentSwitch GetContentSwitchScroll()
    {
        if (m_pContentScroll == null)
        {
            m_pContentScroll = new RenrenorContentSwitch();
            m_pContentScroll.Add(m_tContentFailConnect);
            m_pContentScroll.Add(m_tContentLoading);
            m_pContentScroll.Add(m_tContentScrollList);
            m_pContentScroll.SetDefaultPlayTween(true);
        }

        return m_pContentScroll;
    }

    protected RenrenorContentSwitch GetContentSwitchScrollFacebook()
    {
        if (m_pContentScrollFacebook == null)
        {
            m_pContentScrollFacebook = new RenrenorContentSwitch();
            m_pContentScrollFacebook.Add(m_tContentItemEmpty);
            m_pContentScrollFacebook.Add(m_tContentItemInviteFriend);
            m_pContentScrollFacebook.Add(m_tContentItemConnect);
            m_pContentScrollFacebook.SetDefaultPlayTween(true);
        }

        return m_pContentScrollFacebook;
    }




    /// <summary>
    /// Resets the scroll position before despawning, then empties the row list and detaches the
    /// FindMe content.
    /// </summary>
    public void ClearList()
    {
        if (m_poolProfileData != null)
        {
            if (m_scrollPlayers != null)
            {
                m_scrollPlayers.ResetPosition();
            }

            m_poolProfileData.DespawnAll();
        }

        m_lViewProfile.Clear();

        if (m_pFindMeContent != null)
        {
            m_pFindMeContent.SetSource(null);
            m_pFindMeContent.SetTargetVisible(true);
        }
    }

    /// <summary>
    /// Turns one page of profiles into rows. The array is first re-ranked in place, then each
    /// non-null entry gets a pooled row named after its rank. If the pool or scroll view is
    /// missing, nothing happens and the pending one-shot callback stays set.
    /// </summary>
    public void AddPlayerData(ProfileData[] vProfileData)
    {
        if (m_poolProfileData == null)
        {
            return;
        }

        if (m_scrollPlayers == null)
        {
            return;
        }

        Transform tParentNewItem;

        if (m_tablePlayer != null)
        {
            tParentNewItem = m_tablePlayer.transform;
            // The table is flagged to lay out its children again, since new rows are about to be
            // added under it.
            m_tablePlayer.repositionNow = true;
        }
        else
        {
            tParentNewItem = m_scrollPlayers.transform;
        }

        ReorderPlayers(vProfileData, Profile.GetInstance().ProfileData);

        for (int i = 0; i < vProfileData.Length; ++i)
        {
            ProfileData pChildData = vProfileData[i];
            if (pChildData != null)
            {
                UIViewProfileData pNewItem = m_poolProfileData.Spawn<UIViewProfileData>();
                pNewItem.SetData(pChildData);
                pNewItem.gameObject.SetActive(true);
                pNewItem.gameObject.name = GetNameForIndex(pChildData.Rank);

                RenrenorNGUITools.Reparent(tParentNewItem, pNewItem.transform);
                
                m_lViewProfile.Add(pNewItem);

                if (m_pFindMeContent != null)
                {
                    // The local player's row becomes the target for the FindMe content.
                    if (pChildData.IsSamePlayer(Profile.GetInstance().ProfileData))
                    {
                        m_pFindMeContent.SetSource(pNewItem.GetComponent<UIWidget>());
                    }
                }
            }
        }

        // Rows from earlier pages and this one are merged into a single order, so index 0 and the
        // last index stay the list's top and bottom.
        m_lViewProfile.Sort( ( UIViewProfileData x, UIViewProfileData y ) => { return SortPlayerByRank(x.GetProfileData(), y.GetProfileData()); } );

        // Next case
        if (m_delOnLoadPlayers != null)
        {
            m_delOnLoadPlayers(vProfileData);
            m_delOnLoadPlayers = null;
        }

        // Force reposition the scroll, use this if scroll stop working
        m_scrollPlayers.gameObject.SetActive(false);
        m_scrollPlayers.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds 10 and zero-pads to eight digits so string order follows numeric order. For example,
    /// rank 3 gives "[00000013]" and 99999910 gives "[99999920]".
    /// </summary>
    protected string GetNameForIndex(int iIndex)
    {
        const int iBaseCount = 10;
        return string.Format("UIViewRanking.m_scrollPlayers[{0:00000000}]", iBaseCount + iIndex);
    }

    /// <summary>
    /// Re-ranks a page in place. The local player's entry takes the higher of the server and local
    /// BestRun, along with the local country and display name. The page is then sorted and
    /// renumbered from its lowest rank. For example, ranks 4, 5, 6 with runs 100, 150, 200, where
    /// the local run of 300 replaces 150, sort to 300, 200, 100 with ranks 4, 5, 6.
    /// </summary>
    protected void ReorderPlayers(ProfileData[] vProfileData, ProfileData pSelfProfileData)
    {
        int iLower = int.MaxValue;

        for (int i = 0; i < vProfileData.Length; ++i)
        {
            ProfileData pData = vProfileData[i];
            if (pData.IsSamePlayer(pSelfProfileData))
            {
                ProfileData pTemp;
                if (pSelfProfileData.BestRun >= pData.BestRun)
                {
                    pTemp = pSelfProfileData;
                }
                else
                {
                    pTemp = pData;
                }

                pData.BestRun = pTemp.BestRun;
                pData.BestRunJson = pTemp.BestRunJson;
                pData.CountryId = pSelfProfileData.CountryId;
                pData.SetName(pSelfProfileData.GetDisplayName());
            }

            // Tracks the smallest incoming rank, so the page keeps its starting position after the
            // entries are reordered.
            iLower = Mathf.Min(pData.Rank, iLower);
        }

        Array.Sort<ProfileData>(vProfileData, SortPlayerByRank);
        for (int i = 0; i < vProfileData.Length; ++i)
        {
            vProfileData[i].Rank = iLower + i;
        }
    }
	
    /// <summary>
    /// Orders by higher BestRun first, since the arguments are swapped. Equal runs fall back to
    /// ascending Rank.
    /// </summary>
    protected int SortPlayerByRank(ProfileData x, ProfileData y)
    {
        int iCompareValue = y.BestRun.CompareTo(x.BestRun);
        if (iCompareValue == 0)
        {
            iCompareValue = x.Rank.CompareTo(y.Rank);
        }

        return iCompareValue;
    }

    protected void RequestCurrentTab()
    {
        RequestCurrentTab(false);
    }

    protected void RequestCurrentTab(bool bIsFindMe)
    {
        if (m_tabManager == null)
        {
            return;
        }

        int iSelectedTab = m_tabManager.GetSelectedIndex();
        SetTab(iSelectedTab, true, bIsFindMe);
    }

    public void SetTab(int iTab)
    {
        SetTab(iTab, true);
    }

    /// <summary>
    /// Requests the first page of a tab, or the window around the player in find-me mode. It also
    /// picks the Facebook item and arms OnLoadFirstTime. If no request was sent, for example
    /// because the service is not ready, the current list and view are left untouched.
    /// </summary>
    protected void SetTab(int iTab, bool bUpdateTabs, bool bIsFindMe = false)
    {
        RenrenorWebRequest pRequestLeaderboards = null;
        if (bIsFindMe)
        {
            pRequestLeaderboards = RequestFindMe(iTab);
        }
        else
        {
            pRequestLeaderboards = RequestPlayers(iTab, 0, GetRequestCountStart());
        }

        // Tab 1 always shows the empty Facebook item. Every other tab depends on the Facebook
        // login state.
        if (iTab == 1)
        {
            GetContentSwitchScrollFacebook().SetEnabled(m_tContentItemEmpty);
        }
        else
        {
            CheckFacebook();
        }

        if (bUpdateTabs)
        {
            if (m_tabManager != null)
            {
                m_tabManager.SetTabEnabled(iTab);
            }
        }

        // In case of SPAM, don't ClearList/Show Loading
        if (pRequestLeaderboards != null)
        {
            ClearList();
            ShowLoadingContent();
        }

        // Next case
        m_delOnLoadPlayers = OnLoadFirstTime;
    }

    /// <summary>
    /// Web callback for every leaderboard request. Clearing the current action means a repeated or
    /// late reply for the same request is dropped. A missing "result" array or a failed response
    /// shows the failure view instead of the list.
    /// </summary>
    protected void OnRequestLeaderboard(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
    {
        if (pRequest.sAct != m_sCurrentAct)
        {
            return;
        }

        m_sCurrentAct = null;

        bool bRequestOk = false;
        if( pResponse.Passed() )
        {
            Solmevio.JSON.JsonObjectHelper pJsonObject = RenrenorGameWebServiceBase.GetJsonObjectResponse(pResponse);
            if( pJsonObject != null )
            {
                ArrayList pRetData = pJsonObject.ToArray("result");
                if( pRetData != null )
                {
                    ProfileData[] vProfileData = PersistentData.LoadFromJsonArray<ProfileData>(pRetData);
                    AddPlayerData(vProfileData);
                    bRequestOk = true;
                }
            }
        }

        if( bRequestOk )
        {
            GetContentSwitchScroll().SetEnabled( m_tContentScrollList );
            // Both edge loaders are hidden here, so either marker can trigger a new page request
            // again.
            LoadingUtility.SetVisible(m_pListBottom, false, false);
            LoadingUtility.SetVisible(m_pListTop, false, false);
        }
        else
        {
            GetContentSwitchScroll().SetEnabled( m_tContentFailConnect );
        }
    }
	
	/// <summary>
	/// Index 0 of the global ranking steps is the size of the first page; index 1 is the size of
	/// each later page.
	/// </summary>
	protected int GetRequestCountStart()
	{
		return GameServerDefs.GetData().GetRankingGlobalSteps()[0];
	}
	
	protected int GetRequestCountLimit()
	{
        return GameServerDefs.GetData().GetRankingGlobalSteps()[1];
	}

    /// <summary>
    /// Requests ranks from iStart for iLimit entries on tab 0 (friends) or tab 1 (global). It
    /// returns null when the service is unavailable or the tab is any other value. A sent request
    /// becomes the only one whose reply is accepted.
    /// </summary>
    protected RenrenorWebRequest RequestPlayers(int iTab, int iStart, int iLimit)
    {
        RenrenorWebRequest pRequest = null;
        if (RenrenorWebServiceBase.HasInstance() && GameWebService.GetInstance().IsReady())
        {
            if (iTab == 0)
            {
                pRequest = GameWebService.GetInstance().CallRequestFriendsLeaderboard(iStart, iLimit, OnRequestLeaderboard);
            }
            else if (iTab == 1)
            {
                pRequest = GameWebService.GetInstance().CallRequestGlobalLeaderboard(iStart, iLimit, OnRequestLeaderboard);
            }
        }

        if( pRequest != null )
        {
            m_sCurrentAct = pRequest.RequestData.sAct;
        }

        return pRequest;
    }

    /// <summary>
    /// In find-me mode, the friends tab reads the whole list from 0. The global tab asks the server
    /// for entries around the local player's id.
    /// </summary>
    protected RenrenorWebRequest RequestFindMe(int iTab)
    {
        RenrenorWebRequest pRequest = null;
        if (RenrenorWebServiceBase.HasInstance() && GameWebService.GetInstance().IsReady())
        {
            if (iTab == 0)
            {
                const int ReadCount = 9999; // See more then everyone
                pRequest = GameWebService.GetInstance().CallRequestFriendsLeaderboard(0, ReadCount, OnRequestLeaderboard);
            }
            else if (iTab == 1)
            {
                pRequest = GameWebService.GetInstance().CallRequestGlobalLeaderboardWithPlayer(Profile.GetInstance().ProfileData.PlayerId, 12, OnRequestLeaderboard);
            }
        }

        if (pRequest != null)
        {
            m_sCurrentAct = pRequest.RequestData.sAct;
        }

        return pRequest;
    }




    /// <summary>
    /// First-page follow-up. It shows the scroll foreground at once, then, if any rows exist, a
    /// scheduled step hides it and moves to the player or the top.
    /// </summary>
    protected void OnLoadFirstTime(ProfileData[] vNewPlayers)
    {
        if (m_pScrollForeground != null)
        {
            m_pScrollForeground.SetVisible(true, false);
        }

        if (m_scrollPlayers != null)
        {
            if (m_lViewProfile.Count > 0)
            {
                Scheduler.Execute(
                     () =>
                     {
                         if (m_pScrollForeground != null)
                         {
                             m_pScrollForeground.SetVisible(false, true);
                         }

                         ScrollToMeOrFirst();
                     }
                 );
            }
        }
    }

    /// <summary>
    /// A missing player (-1) becomes index 0, so the view lands on the first row instead.
    /// </summary>
    protected void ScrollToMeOrFirst()
    {
        int iIndex = GetPlayerIndexInList();

        iIndex = Mathf.Max( iIndex, 0);
        ScrollToIndex(null, iIndex, true);
    }

    /// <summary>
    /// An empty page means the end was reached, so the view springs back to the last row.
    /// </summary>
    public void OnLoadMoreBottom(ProfileData[] vNewPlayers)
    {
        if (vNewPlayers == null || vNewPlayers.Length == 0)
		{
            Scheduler.Execute(ScrollToLast);
		}
    }

    /// <summary>
    /// With new rows, the view jumps to the last entry of the page, which after sorting is the row
    /// just above the old top. An empty page springs back to the first row.
    /// </summary>
    public void OnLoadMoreTop(ProfileData[] vNewPlayers)
    {
        if (vNewPlayers == null || vNewPlayers.Length == 0)
        {
            Scheduler.Execute(ScrollToFirst);
        }
        else
        {
            ProfileData pProfileData = vNewPlayers[vNewPlayers.Length - 1];
            Scheduler.Execute(
                ( ) =>
                {
                    ScrollToPlayer(pProfileData);
                }
            );
        }
    }

    /// <summary>
    /// Both rank getters return 0 for an empty list or a row without profile data.
    /// </summary>
    public int GetPlayerRankFirst()
    {
        int iRank = 0;
        if (m_lViewProfile.Count > 0)
        {
            UIViewProfileData pView = m_lViewProfile[0];
            if (pView != null)
            {
                if (pView.GetProfileData() != null)
                {
                    iRank = pView.GetProfileData().Rank;
                }
            }
        }

        return iRank;
    }

    public int GetPlayerRankLast()
    {
        int iRank = 0;
        if (m_lViewProfile.Count > 0)
        {
            UIViewProfileData pView = m_lViewProfile[m_lViewProfile.Count - 1];
            if (pView != null)
            {
                if (pView.GetProfileData() != null)
                {
                    iRank = pView.GetProfileData().Rank;
                }
            }
        }

        return iRank;
    }

    /// <summary>
    /// Adds the loading sprite to the marker, starts it hidden and sizes the marker to the sprite's
    /// height.
    /// </summary>
    protected void InitScrollLoading(UIWidget pWidget)
    {
        if (pWidget != null)
        {
            GameUtility.InitLoadingSprite(pWidget, pWidget.cachedTransform);
            UISpriteAnimation pAnimation = LoadingUtility.SetVisible(pWidget, false, false);
            if (pAnimation != null && pAnimation.GetSprite() != null)
            {
                pWidget.height = pAnimation.GetSprite().height;
            }
        }
    }

    /// <summary>
    /// Pages upward. The loader visibility doubles as an in-flight flag. Example: first rank 30
    /// with limit 20 gives start 9 and limit 20. First rank 15 with limit 20 gives start 0, and the
    /// limit shrinks to 14.
    /// </summary>
    protected void RequestLoadMoreTop()
    {
        if (!GameWebService.GetInstance().IsReady())
        {
            return;
        }

        if (m_pListTop != null)
        {
            if (LoadingUtility.IsVisible(m_pListTop) == false)
            {
                int iPlayerRank = GetPlayerRankFirst();

                LoadingUtility.SetVisible(m_pListTop, true, false);
                int iLimit = GetRequestCountLimit();
                int iStart = Mathf.Max(0, iPlayerRank - iLimit - 1);
                if (iStart == 0)
                {
                    iLimit = iPlayerRank - 1;
                }

                int iTab = m_tabManager.GetSelectedIndex();
                RequestPlayers(iTab, iStart, iLimit);

                m_delOnLoadPlayers = OnLoadMoreTop;
            }
        }
    }

    /// <summary>
    /// Pages downward from the last row's rank. An empty list starts at 0. A visible loader blocks
    /// a second request.
    /// </summary>
    protected void RequestLoadMoreBottom()
    {
        if (!GameWebService.GetInstance().IsReady())
        {
            return;
        }

        if (m_pListBottom != null)
        {
            if (LoadingUtility.IsVisible(m_pListBottom) == false)
            {
                LoadingUtility.SetVisible(m_pListBottom, true, false);

                int iPlayerRank = GetPlayerRankLast();
                int iLimit = GetRequestCountLimit();

                int iTab = m_tabManager.GetSelectedIndex();
                RequestPlayers(iTab, iPlayerRank, iLimit);

                m_delOnLoadPlayers = OnLoadMoreBottom;
            }
        }
    }

    /// <summary>
    /// Scrolls so that a table child is in view. A negative index counts from the end, so -1 is the
    /// last child. Passing an edge widget cancels the scroll while that widget is hidden or its
    /// loader is showing.
    /// </summary>
    protected void ScrollToIndex(UIWidget pWidget, int iIndex, bool bImmediate)
    {
        if (pWidget != null)
        {
            if (!pWidget.isVisible)
            {
                return;
            }

            if (LoadingUtility.IsVisible(pWidget))
            {
                return;
            }
        }

        // This case stop everything while drag, even OnItemVisible()
        if (m_scrollPlayers.isDragging)
        {
            return;
        }

        if (m_scrollPlayers != null)
        {
            if (m_tablePlayer != null)
            {
                List<Transform> lChildList = m_tablePlayer.GetChildList();
                if (lChildList.Count > 0)
                {
                    UIWidget pTargetWidget;
                    Vector3 destination;

                    try
                    {
                        if (iIndex < 0)
                        {
                            // The end target aligns the item with the bottom by shifting one view
                            // height plus half the item below its position.
                            pTargetWidget = lChildList[lChildList.Count + iIndex].GetComponent<UIWidget>();
                            destination = -pTargetWidget.cachedTransform.localPosition;
                            destination.y -= m_scrollPlayers.panel.GetViewSize().y + (pTargetWidget.height / 2);
                        }
                        else
                        {
                            pTargetWidget = lChildList[iIndex].GetComponent<UIWidget>();
                            destination = -pTargetWidget.cachedTransform.localPosition;
                            // A non-negative index aligns the item with the top, offset by half
                            // its height.
                            destination.y += pTargetWidget.height / 2;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Failed to get scroll item! ScrollToIndex( iIndex = " + iIndex + ")\ninvalid index OR index has no UIWidget Component" + e.Message);
                        return;
                    }

                    float fDamping;
                    if (bImmediate)
                    {
                        // Immediate scrolls use a far higher spring strength than the 13 used for
                        // animated ones.
                        fDamping = 114514f;
                    }
                    else
                    {
                        fDamping = 13f;
                    }
                    // Without this, my springpanel not work with this Scroll (Maybe drag module is messing with the SpringPanel module)
                    m_scrollPlayers.CancelMomentum();
                    SpringPanel.Begin( m_scrollPlayers.gameObject, destination, fDamping);
                }
            }
        }
    }

    /// <summary>
    /// ScrollToFirst and ScrollToLast do nothing while their edge marker is hidden or loading.
    /// </summary>
    public void ScrollToFirst()
    {
        ScrollToIndex(m_pListTop, 0, false);
    }

    public void ScrollToLast()
    {
        ScrollToIndex(m_pListBottom, -1, false);
    }

    /// <summary>
    /// Scrolls instantly to a player's row. A player who is not listed is ignored.
    /// </summary>
    public void ScrollToPlayer(ProfileData pProfileData)
    {
        int iIndex = GetPlayerIndexInList(pProfileData);
        if (iIndex != -1)
        {
            ScrollToIndex(null, iIndex, true);
        }
    }

    /// <summary>
    /// Without a Facebook instance the empty item is shown. Otherwise the invite item is shown when
    /// logged in and the connect item when not.
    /// </summary>
    protected void CheckFacebook()
    {
        Transform tNextContent = m_tContentItemEmpty;
        RenrenorFacebook pFacebook = RenrenorDirect.Facebook;
        if (pFacebook != null)
        {
            if (pFacebook.IsLogged())
            {
                tNextContent = m_tContentItemInviteFriend;
            }
            else
            {
                tNextContent = m_tContentItemConnect;
            }
        }

        GetContentSwitchScrollFacebook().SetEnabled(tNextContent);
    }

    /// <summary>
    /// Shows the failure view when the service is missing or not ready. Otherwise it requests the
    /// current tab.
    /// </summary>
    protected void CheckConnectionView()
    {
        if (!RenrenorWebServiceBase.HasInstance() || !GameWebService.GetInstance().IsReady())
        {
            GetContentSwitchScroll().SetEnabled(m_tContentFailConnect);
        }
        else
        {
            RequestCurrentTab();
        }
    }

    protected void ShowLoadingContent()
    {
        GetContentSwitchScroll().SetEnabled(m_tContentLoading);
    }

    /// <summary>
    /// If the player is already listed, the view animates to their row. If not, the current tab is
    /// requested again in find-me mode.
    /// </summary>
    protected void DoFindMe()
    {
        int iPlayerIndex = GetPlayerIndexInList();
        if (iPlayerIndex == -1)
        {
            RequestCurrentTab(true);
        }
        else
        {
            ScrollToIndex(null, iPlayerIndex, false);
        }
    }

    public bool HasPlayerInList()
    {
        return GetPlayerIndexInList() == -1 ? false : true;
    }

    public int GetPlayerIndexInList()
    {
        ProfileData pData = Profile.GetInstance().ProfileData;
        return GetPlayerIndexInList(pData);
    }

    /// <summary>
    /// Matches rows with IsSamePlayer and returns -1 for an empty list, a null profile or no match.
    /// </summary>
    public int GetPlayerIndexInList(ProfileData pProfileData)
    {
        int iResultIndex = -1;

        if (m_lViewProfile.Count > 0)
        {
            if (pProfileData != null)
            {
                iResultIndex = m_lViewProfile.FindIndex(
                    (UIViewProfileData obj) =>
                    {
                        bool bResult = pProfileData.IsSamePlayer(obj.GetProfileData());
                        if (bResult)
                        {
                            return true;
                        }

                        return false;
                    }
                );
            }
        }

        return iResultIndex;
    }

    protected void OnRetryConnectionStart(RenrenorTriggerEvent pEvent)
    {
        ShowLoadingContent();
    }

    /// <summary>
    /// An empty or null error string in parameter 0 means the retry worked. Any message leads to a
    /// fresh connection check.
    /// </summary>
    protected void OnRetryConnectionFinish(RenrenorTriggerEvent pEvent)
    {
        string sErrorMessage = pEvent.GetParam<string>(0);
        if (string.IsNullOrEmpty(sErrorMessage))
        {
            RequestCurrentTab();
        }
        else
        {
            CheckConnectionView();
        }
    }

    protected void OnSyncAccountStart(RenrenorTriggerEvent pEvent)
    {
        ShowLoadingContent();
    }

    /// <summary>
    /// Parameter 0 reports success. On failure the connection check decides between the failure
    /// view and a new request.
    /// </summary>
    protected void OnSyncAccountFinish(RenrenorTriggerEvent pEvent)
    {
        bool bSuccess = pEvent.GetParam<bool>(0);
        if (bSuccess)
        {
            RequestCurrentTab();
        }
        else
        {
            CheckConnectionView();
        }
    }

    protected void OnResultsAnimationEnded(RenrenorTriggerEvent pEvent)
    {
        if (m_scrollPlayers != null)
        {
            // Force reposition the scroll, use this if scroll stop working
            m_scrollPlayers.gameObject.SetActive(false);
            m_scrollPlayers.gameObject.SetActive(true);
        }
    }
}
