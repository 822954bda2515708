/*
 * Runs a three-tab store popup whose tab choice selects a loader that fills a pooled, table-laid
 * scroll list. Waking reloads the selected tab and opens the wallet frame. Trigger listeners are
 * added after wake and removed on sleep, so purchases, ad views and connection retries can rebuild
 * the list while the popup is active. The IAP tab, and the IAP rows mixed into upgrades, depend on
 * the web service being ready; otherwise a loading or failed-connection panel takes the list's
 * place. Other code can read the spawned views or center the scroll on a given powerup row.
 */
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Spawnpool;
using Solmevio.Web;
using Solmevio.Utils;
using Solmevio.AdSystem;
using System.Collections.Generic;
using Solmevio.Wallet;

public class StorePopup : GameBasePopup
{
    /// <summary>
    /// Tab indices from the tab manager are cast straight to this enum, so member order must match
    /// tab order: 0 Upgrade, 1 Consumable, 2 IAP.
    /// </summary>
    public enum SECTION : int { Upgrade, Consumable, IAP}

    [HeaderAttribute("StorePopup")]
    [SerializeField]
    protected UIRenrenorTabManager m_tabManager;

    [HeaderAttribute("Contents")]
    [SerializeField]
    [TooltipAttribute ("active: shows scroll list and stuff. deactive: shows no connection only at IAP tab")]
    protected UIRenrenorToggledObjects m_pToggleScrollContent;
    [SerializeField]
    protected Transform m_tContentFailConnect;
    [SerializeField]
    protected Transform m_tContentLoading;

    [HeaderAttribute("Scroll Stuff")]
    [SerializeField]
    protected ManagedSpawnPool m_poolStoreItem;
    [SerializeField]
    protected ManagedSpawnPool m_poolSeparator;
    [SerializeField]
    protected UIScrollView m_scrollStoreItem;
    [SerializeField]
    protected UITable m_tableItems;


    /// <summary>
    /// Built lazily by GetContentSwitchConnection; holds the loading and failed-connection panels
    /// so that only one shows at a time.
    /// </summary>
    protected RenrenorContentSwitch  m_pContentConnection;

    protected string            m_sText;
    protected SECTION           m_eCurrentSection;
    /// <summary>
    /// Counts both item rows and separators, because both take a name from it. It is reset only by
    /// ClearList.
    /// </summary>
    protected int               m_iCurrentListCount;
    /// <summary>
    /// Holds only the item views, not separators. It is readonly and set at construction, so it is
    /// never null.
    /// </summary>
    protected readonly List<UIViewStoreItem>    m_lStoreView = new List<UIViewStoreItem>(5);

#region Event Functions
    protected void Start()
    {
        GameUtility.InitLoadingSprite(this, m_tContentLoading);

        if (m_tabManager != null)
        {
            // OnChangeTab passes false for bUpdateTabs, so a change that comes from the tab
            // manager is not pushed back to it.
            m_tabManager.AddOntabChangeEvent(OnChangeTab);
        }
    }

    protected override void OnWake()
    {
        base.OnWake();

        // Rebuilds the list on every wake, so prices, ad counters and connection state are read
        // fresh each time the popup appears.
        ReloadCurrentTab();

        UIFrameManager.OpenFrame<WalletCurrencyFrame>();
    }

    protected override void AfterWake()
    {
        base.AfterWake();

        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnShopItemBought, OnShopItemBought);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnShopItemWatched, OnShopItemWatched);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnRetryConnectionStart, OnRetryConnectionStart);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnRetryConnectionFinish, OnRetryConnectionFinish);
    }

    protected override void OnClose()
    {
        base.OnClose();

        UIFrameManager.CloseFrame<WalletCurrencyFrame>();
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        // Removes every listener this popup registered in AfterWake, so triggers fired while it
        // sleeps do not rebuild a hidden list.
        RenrenorTriggerManager.RemoveEvent(this);
    }
#endregion

#region Events
    protected void OnChangeTab(int iTab)
    {
        SetTab(iTab, false);
    }

    public void OnClickRetry()
    {
        GameUtility.RetryConnection();
    }
#endregion

#region Inits

    protected RenrenorContentSwitch GetContentSwitchConnection()
    {
        if (m_pContentConnection == null)
        {
            m_pContentConnection = new RenrenorContentSwitch();
            m_pContentConnection.Add(m_tContentLoading);
            m_pContentConnection.Add(m_tContentFailConnect);
        }
        return m_pContentConnection;
    }
#endregion
    protected void ReloadCurrentTab()
    {
        if (m_tabManager == null)
        {
            return;
        }
        int iTab = m_tabManager.GetSelectedIndex();
        SetTab(iTab, true);
    }

    // scroll functions
    protected void ClearList()
    {
        // Resets the scroll position, returns all rows and separators to their pools, and restarts
        // naming at index 00.
        if (m_scrollStoreItem != null)
        {
            m_scrollStoreItem.ResetPosition();
        }
        if (m_poolStoreItem != null)
        {
            m_poolStoreItem.DespawnAll();
        }
        if (m_poolSeparator != null)
        {
            m_poolSeparator.DespawnAll();
        }
        m_lStoreView.Clear();
        m_iCurrentListCount = 0;
    }

    /// <summary>
    /// Spawns iMax views and fills each through delSetData with its index. A separator goes between
    /// neighbouring items but not after the last one. If bAdditional is false the list is cleared
    /// first. If it is true and rows already exist, one separator goes before the new group.
    /// Example: two ad rows followed by three consumables produce names 00 item, 01 sep, 02 item,
    /// 03 sep, 04, 06 and 08 items with separators at 05 and 07, which leaves the count at 9.
    /// </summary>
    protected void PopulateScrollItems(int iMax, System.Action<int, UIViewStoreItem> delSetData, bool bAdditional = false)
    {
        if (m_poolStoreItem == null)
        {
            return;
        }

        Transform tParent;
        if (m_tableItems != null)
        {
            tParent = m_tableItems.transform;
            m_tableItems.repositionNow = true;
        }
        else
        {
            tParent = this.transform;
        }

        if (!bAdditional)
        {
            ClearList();
        }
        else
        {
            if (m_iCurrentListCount > 0)
            {
                SpawnSeparator(tParent);
            }
        }

        for (int i = 0; i < iMax; ++i)
        {
            UIViewStoreItem pItem = m_poolStoreItem.Spawn<UIViewStoreItem>();
            if (pItem == null)
            {
                // A failed spawn skips that index along with its trailing separator, so the
                // displayed rows can be fewer than iMax.
                continue;
            }

            delSetData(i, pItem);

            pItem.gameObject.SetActive(true);

            RenrenorNGUITools.Reparent(tParent, pItem.transform);

            // The post-increment names this row with the current count and then advances it,
            // keeping item and separator names in one sequence.
            pItem.name = GetTableNameForIndex(m_iCurrentListCount++);

            m_lStoreView.Add(pItem);

            if (i + 1 < iMax)
            {
                SpawnSeparator(tParent);
            }
        }

        // refreshing scroll height
        if (m_scrollStoreItem != null)
        {
            m_scrollStoreItem.gameObject.SetActive(false);
            m_scrollStoreItem.gameObject.SetActive(true);
        }
    }

    protected void SpawnSeparator(Transform tParent)
    {
        SpawnPool pSpawnPool = m_poolSeparator;
        if (pSpawnPool != null)
        {
            UIWidget pSeparatorObj = pSpawnPool.Spawn<UIWidget>();
            if (pSeparatorObj != null)
            {
                pSeparatorObj.gameObject.SetActive(true);
                pSeparatorObj.name = GetTableNameForIndex(m_iCurrentListCount++);

                RenrenorNGUITools.Reparent(tParent, pSeparatorObj.transform);
            }
        }
    }

    protected string GetTableNameForIndex(int iIndex)
    {
        // The two-digit padding makes the names' string order match spawn order up to index 99.
        return "m_tableItems.children[" + iIndex.ToString("00") + "]";
    }

    public void SetTab(int iTab)
    {
        SetTab(iTab, true);
    }

    protected void SetTab(int iTab, bool bUpdateTabs)
    {
        // No range check is made. A value outside 0 to 2 matches no case below, yet it is still
        // stored and broadcast.
        SECTION eSection = (SECTION)iTab;

        SetTab(eSection, bUpdateTabs);
    }

    public void SetTab(SECTION eSection)
    {
        SetTab(eSection, true);
    }

    protected void SetTab(SECTION eSection, bool bUpdateTabs)
    {
        m_eCurrentSection = eSection;

        switch (eSection)
        {
            case SECTION.Upgrade:
                LoadUpgrades();
                break;

            case SECTION.Consumable:
                LoadConsumable();
                break;

            case SECTION.IAP:
                LoadIap();
                break;
        }

        if (bUpdateTabs && m_tabManager != null)
        {
            m_tabManager.SetTabEnabled((int)eSection);
        }

        // Fires after loading, so listeners see the new section with its list already built.
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStoreChangeTab, eSection);
    }

    protected void LoadConsumable()
    {
        if (m_pToggleScrollContent != null)
        {
            m_pToggleScrollContent.SetToggle(true);
        }

        // Clears here because both loads below run in additive mode. Powerup ad rows come first,
        // then one separator, then the consumables.
        ClearList();

        LoadPowerupAd();

        List<PowerupDataManager.PowerupItem> lPowerup = PowerupDataManager.GetInstance().GetPowerupsByCategory(PowerupData.Category.Consumable);

        // Iterates backwards so RemoveAt does not shift entries that are still unvisited.
        for (int i = lPowerup.Count - 1; i >= 0; --i)
        {
            if (!lPowerup[i].pItemData.CanOfferInGame)
            {
                 // remove from list
                 lPowerup.RemoveAt(i);
            }
        }

        GameUtility.SortPowerup(lPowerup);

        PopulateScrollItems(lPowerup.Count, (int iIndex, UIViewStoreItem pViewData) =>
        {
            pViewData.SetPowerupItem(lPowerup[iIndex]);
		}, true);
    }

    /// <summary>
    /// Does not clear directly; PopulateScrollItems with bAdditional false clears before spawning.
    /// </summary>
    protected void LoadUpgrades()
    {
        if (m_pToggleScrollContent != null)
        {
            m_pToggleScrollContent.SetToggle(true);
        }

        // upgradable powerups
        List<PowerupDataManager.PowerupItem> lPlayerPowerups = PowerupDataManager.GetInstance().GetUpgradablePowerupItem();

        // merge
        List<object> lItems = new List<object>(lPlayerPowerups.Count);

        GameUtility.SortPowerup(lPlayerPowerups);

        for (int i = 0; i < lPlayerPowerups.Count; ++i)
        {
            PowerupDataManager.PowerupItem pPowerupItem = lPlayerPowerups[i];
            // Each upgradable powerup becomes a row. If its next buy level is priced in IAP, that
            // row is replaced by the shop entry named by ObsPrice, and the row is dropped when
            // that entry is missing or MayShowIap rejects it. Powerups with no buy level, or with
            // a non-IAP price, are listed as themselves.
            PowerupData.PowerupXmlReader.ItemLevel pItemLevel = pPowerupItem.GetItemLevelBuy();
            if (pItemLevel != null)
            {
                if (pItemLevel.CurrencyType == SHOP_ITEM_CURRENCY.IAP)
                {
                    ShopItemData pData = GameDataReaderUtility.GetShopItemData(pItemLevel.ObsPrice);
                    if (pData != null && MayShowIap(pData))
                    {
                        lItems.Add(pData);
                    }
                }
                else
                {
                    lItems.Add(pPowerupItem);
                }
            }
            else
            {
                lItems.Add(pPowerupItem);
            }
        }

        PopulateScrollItems(lItems.Count, (int iIndex, UIViewStoreItem pViewData) =>
        {
            if (lItems[iIndex] is ShopItemData)
            {
                pViewData.SetShopItemData(lItems[iIndex] as ShopItemData);
            }
            else if (lItems[iIndex] is PowerupDataManager.PowerupItem)
            {
                pViewData.SetPowerupItem(lItems[iIndex] as PowerupDataManager.PowerupItem);
            }
            else
            {
                Debug.Log("shit");
            }

        }, false);
    }

    protected void LoadIap()
    {
        bool bIsConnected = true;
        // When the service is unavailable only the failed-connection panel is switched on, and the
        // scroll content is toggled off further down. Existing rows are not cleared.
        if (!SingletonComponent<RenrenorWebServiceBase>.HasInstance() || !GameWebService.GetInstance().IsReady())
        {
            // show no connection
            GetContentSwitchConnection().SetEnabled(m_tContentFailConnect);
            bIsConnected = false;
        }
        else
        {
            RenrenorAdSystem pAdSystem = RenrenorDirect.AdSystem;
            // Copies the list so the removals below leave the list returned by GetShopItemDataAll
            // untouched.
            List<ShopItemData> lDatas = new List<ShopItemData>(GameDataReaderUtility.GetShopItemDataAll());

              for (int i = lDatas.Count - 1; i >= 0; --i)
              {
                  bool bRemove = false;
                  if (!MayShowIap(lDatas[i]))
                  {
                      bRemove = true;
                  }
                  else
                  {
                      bRemove = false;
                  }

                  if (bRemove)
                  {
                      lDatas.RemoveAt(i);
                  }
              }

            // Uses the default comparer of ShopItemData for display order.
            lDatas.Sort();

            PopulateScrollItems(lDatas.Count, (int iIndex, UIViewStoreItem pViewData) =>
            {
                pViewData.SetShopItemData(lDatas[iIndex]);
            });
        }

        if (m_pToggleScrollContent != null)
        {
            m_pToggleScrollContent.SetToggle(bIsConnected);
        }
    }

    /// <summary>
    /// Returns true only when every check passes: the web service is ready, the entry is not
    /// unavailable by segment, and it is not a powerup ad, since those are listed on the Consumable
    /// tab by LoadPowerupAd. Ad-priced entries also need their ad to be currently showable, and
    /// HasShoppingIAP must be true. Once a check fails, the later checks are skipped.
    /// </summary>
    protected bool MayShowIap(ShopItemData pData)
    {
        bool bRemove = false;

        if (!bRemove)
        {
            if (!SingletonComponent<RenrenorWebServiceBase>.HasInstance() || !GameWebService.GetInstance().IsReady())
            {
                bRemove = true;
            }
        }

        if (!bRemove && pData.IsUnavailableBySegment())
        {
            bRemove = true;
        }

        if (!bRemove && pData.IsPowerupAd())
        {
            bRemove = true;
        }

        if (!bRemove && pData.GetItemCurrency() == SHOP_ITEM_CURRENCY.ADS)
        {
            // check ad counter: can the ad be watched?
            string sAdName = pData.GetAdName();
            bRemove = !AdSystemHelper.CanShowEvent(sAdName, true);
        }

        if (!bRemove && !GameUtility.HasShoppingIAP())
        {
            bRemove = true;
        }

        if (bRemove)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Lists only powerup-ad shop entries whose ad can currently be shown, in additive mode. With
    /// no ad system it returns early and adds nothing, so the Consumable tab then starts directly
    /// with consumables and no leading separator.
    /// </summary>
    protected void LoadPowerupAd()
    {
        RenrenorAdSystem pAdSystem = RenrenorDirect.AdSystem;
        if (pAdSystem == null)
        {
            return;
        }
        List<ShopItemData> lDatas = new List<ShopItemData>(GameDataReaderUtility.GetShopItemDataAll());

        for (int i = lDatas.Count - 1; i >= 0; --i)
        {
            // Starts as true so that any entry that is not a powerup ad is removed without further
            // checks.
            bool bRemove = true;
            if (lDatas[i].IsPowerupAd())
            {
                string sAdName = lDatas[i].GetAdName();
                bRemove = !AdSystemHelper.CanShowEvent(sAdName, true);
            }
            if (bRemove)
            {
                lDatas.RemoveAt(i);
            }
        }
        PopulateScrollItems(lDatas.Count, (int iIndex, UIViewStoreItem pViewData) =>
        {
            pViewData.SetShopItemData(lDatas[iIndex]);
        },
        true);
    }

    #region Triggers
    protected void OnShopItemBought(RenrenorTriggerEvent pEvent)
    {
        // Param 1 is the amount bought and param 0 is the shop entry. The list is reloaded only
        // for a single purchase whose entry is now unavailable by segment or grants a powerup, and
        // the open details popup is closed since its data may be stale.
        int iAmount = pEvent.GetParam<int>(1);
        if (iAmount == 1)
        {
            ShopItemData pItemData = pEvent.GetParam<ShopItemData>(0);

            bool bReloadTab = false;

            if (!bReloadTab && pItemData.IsUnavailableBySegment())
            {
                bReloadTab = true;
            }
            if (!bReloadTab && pItemData.GetPowerupReward() != PowerUpName.NONE)
            {
                bReloadTab = true;
            }

            if (bReloadTab)
            {
                ReloadCurrentTab();
                UIPopupManager.ClosePopup<StoreDetailsPopup>();
            }
        }
    }

    protected void OnShopItemWatched(RenrenorTriggerEvent pEvent)
    {
        ShopItemData pItemData = pEvent.GetParam<ShopItemData>(0);
        string sAdName = pItemData.GetAdName();
        // After a watched ad, if its event can no longer be shown, the tab is reloaded so the row
        // disappears, and the details popup is closed.
        if (!RenrenorDirect.AdSystem.CanShowEvent(sAdName, 1.0f))
        {
            ReloadCurrentTab();
            UIPopupManager.ClosePopup<StoreDetailsPopup>();
        }
    }

    protected void OnRetryConnectionStart(RenrenorTriggerEvent pEvent)
    {
        GetContentSwitchConnection().SetEnabled(m_tContentLoading);
    }

    protected void OnRetryConnectionFinish(RenrenorTriggerEvent pEvent)
    {
        // A retry affects only the IAP tab, which is the only tab that shows the connection
        // panels.
        if (m_eCurrentSection == SECTION.IAP)
        {
            ReloadCurrentTab();
        }
    }
    #endregion
    public UIViewStoreItem[] GetScrollItems()
    {
        if (m_lStoreView != null)
        {
            // Returns a copy, so callers cannot change the tracked views; separators are not
            // included.
            return m_lStoreView.ToArray();
        }
        return null;
    }

    public void ScrollToPowerup(PowerUpName ePowerup)
    {
            // find
            UIViewStoreItem pOptionView = GetPowerupView(ePowerup);

        if (pOptionView != null)
        {
            ScrollToItem(pOptionView.transform);
        }
    }


    /// <summary>
    /// Returns the first row whose powerup matches, or null. Rows set from shop entries give no
    /// powerup item and are skipped.
    /// </summary>
    public UIViewStoreItem GetPowerupView(PowerUpName ePowerup)
    {
            UIViewStoreItem pOptionView = null;

            UIViewStoreItem[] lItems = GetScrollItems();
        foreach (UIViewStoreItem pItem in lItems)
        {
            var pPowerupItem = pItem.GetPowerupItem();
            if (pPowerupItem != null && pPowerupItem.PowerUpName == ePowerup)
            {
                pOptionView = pItem;
                break;
            }
        }
       
        return pOptionView;
    }

    public void ScrollToItem(Transform tOptionView, bool bImmediate = false)
    {
        if (tOptionView == null)
        {
            return;
        }

        if (m_tableItems == null)
        {
            return;
        }

        // Centering requires a UICenterOnChild on the table object; without one the call does
        // nothing.
        UICenterOnChild pCenterChild = m_tableItems.GetComponent<UICenterOnChild>();
        if (pCenterChild != null && tOptionView != null)
        {
            if (bImmediate)
            {
                float fSpringStrength = pCenterChild.springStrength;
                // Setting the spring strength to the maximum makes the spring jump straight to its
                // target. The previous strength is restored right after, so later centering
                // animates as before.
                pCenterChild.springStrength = float.MaxValue;
                pCenterChild.CenterOn(tOptionView);
                pCenterChild.springStrength = fSpringStrength;
            }
            else
            {
                pCenterChild.CenterOn(tOptionView);
            }
        }
    }

}
