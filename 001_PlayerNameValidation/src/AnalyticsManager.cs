/*
 * Turns game trigger events into analytics events sent through RenrenorDirect.AnalyticsManager.
 * OnEnable subscribes one handler per trigger, and OnDisable drops them all in a single
 * RemoveEvent(this) call. Most handlers follow the same path: fetch the analytics manager, check
 * the event's parameters by index and type, fill a dictionary, and register it. Currency and item
 * changes go out as Resource events with flowType, itemType, itemId, amount, resourceCurrency and
 * eventId, while UI, ad, social and loading steps go out as UserInteraction events with name and
 * eventId. Any exception is caught and reported by HandleEventException as a Critical error event.
 * The only state shared across calls is the "AppOpen" PlayerPrefs timestamp: it is written on
 * pause and read on resume and on game start, and it gates both AppOpen and StartRun behind a
 * server-defined cooldown in minutes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.PlayerSegmentSystem;
using Solmevio.Patterns;
using Solmevio.Analytics;
using Solmevio.CoroutineTrees;
using Solmevio.Utils;
using Solmevio.Social.GameCenter;
using Solmevio.AdSystem;
using Solmevio.RewardCenter;

/// <summary>
/// A MonoBehaviour, so its trigger subscriptions follow the component's enabled state: handlers run
/// only between OnEnable and OnDisable. The handlers keep no fields of their own. Each call reads
/// what it needs from the event, the current UI panel, the profile or PlayerPrefs.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the UTC tick count saved on the last pause. AppOpen also reuses the same
    /// text as its event name.
    /// </summary>
    const string AppOpenPlayerPrefsKey = "AppOpen";

	/// <summary>
	/// These constants fill the itemType field of Resource events (Purchase, Reward, Run,
	/// ConsumablePurchase, PowerupUpgrade). HardCurrency and SoftCurrency fill resourceCurrency and
	/// the last segment of the eventId, so changing their text changes the keys recorded by the
	/// analytics backend.
	/// </summary>
	public const string Purchase = "Purchase";
    public const string Reward = "Reward";
    public const string Run = "Run";
    public const string ConsumablePurchase = "ConsumablePurchase";
    public const string PowerupUpgrade = "PowerupUpgrade";
    public const string HardCurrency = "HardCurrency";
    public const string SoftCurrency = "SoftCurrency";

    private int m_iMaxSegmentCharacters = 16;

    /// <summary>
    /// Subscribes every handler. Subscriptions are added on each enable and removed together in
    /// OnDisable, so toggling the component off and on should not leave duplicate handlers, as long
    /// as RemoveEvent(this) covers everything added here.
    /// </summary>
    protected virtual void OnEnable()
    {
        RenrenorTriggerManager.AddEvent(Solmevio.RewardCenter.REWARD_EVENT.REWARD_OBTAINED, OnRewardObtained);

        // Buying and watching an ad for a shop item both go to the same handler. The event itself
        // does not record whether the item was paid for or watched.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnShopItemBought, OnShopItemObtained);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnShopItemWatched, OnShopItemObtained);

        // Powerups are split three ways: a purchase logs a source and a currency sink, an
        // ad-watched powerup logs only a source tagged Reward, and selecting one for a run logs a
        // sink of one unit.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupBought, OnPowerupBought);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupWatched, OnPowerupAcquired);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupSelect, OnPowerupSelected);

        RenrenorTriggerManager.AddEvent(AnalyticsEvents.ConvertedHardCurrencytoSoftCurrency, OnHardCurrencyToSoftCurrencyConversion);
        RenrenorTriggerManager.AddEvent(AnalyticsEvents.SoftCurrencyRewarded, OnSoftCurrencyRewarded);
        RenrenorTriggerManager.AddEvent(AnalyticsEvents.HardCurrencyRewarded, OnHardCurrencyRewarded);

        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnInitGame, OnInitGame);

        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnLanguageChange, OnLanguageChange);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnCountryChanged, OnCountryChange);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnMusicVolumeChanged, OnMusicVolumeChanged);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnFXVolumeChanged, OnFXVolumeChanged);
        // These three triggers are subscribed by raw string name rather than through a trigger
        // enum, so their spelling must match exactly what the raising code uses.
        RenrenorTriggerManager.AddEvent("OKTLIB_ON_FB_LOGIN", OnFacebookLogin);
        RenrenorTriggerManager.AddEvent("OKTLIB_ON_FACEBOOK_INVITE", OnFacebookInvite);
        RenrenorTriggerManager.AddEvent("OKTLIB_ON_GAME_CENTER_AUTHENTICATED", OnGameCenterLogin);

        RenrenorTriggerManager.AddEvent(AD_TRIGGER.OnBannerResult, OnBannerResult);
        RenrenorTriggerManager.AddEvent(AD_TRIGGER.OnInterstitialAdResult, OnInterstitialAdResult);
        RenrenorTriggerManager.AddEvent(AD_TRIGGER.OnRewardAdResult, OnRewardAdResult);

        // These fire for every coroutine tree node. The handlers then keep only nodes whose owner
        // tree is named "Scene Preload".
        RenrenorTriggerManager.AddEvent("Solmevio.CoroutineTrees.Started", OnScenePreloadNodeStarted);
        RenrenorTriggerManager.AddEvent("Solmevio.CoroutineTrees.Finished", OnScenePreloadNodeFinished);
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, OnPopupOpened);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, OnGameLoaded);

        // The lambdas ignore the event payload and only pass whether the global or the friends
        // ranking was tapped.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTapGlobalRanking, (pEvent) => { OnTapRanking(true); });
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTapFriendsRanking, (pEvent) => { OnTapRanking(false); });
    }

    /// <summary>
    /// Decides on resume whether to log an app open, and on pause records when the app was paused.
    /// On resume, the app counts as opened if no positive timestamp is stored or if at least
    /// GetAppOpenCooldown() minutes have passed since the last pause. Example: with a cooldown of
    /// 30, a pause at 10:00 UTC and a resume at 10:45 UTC give a difference of 45 minutes, so
    /// AppOpen fires. A resume at 10:20 gives 20 minutes, so nothing is logged.
    /// </summary>
    protected virtual void OnApplicationPause(bool bPaused)
    {
        if (!bPaused)
        {
            // Defaults to true so that a missing or non-positive stored timestamp always counts as
            // an app open.
            bool bOpenApp = true;
            long iOldTimestamp = UnityPrefs.PlayerPrefsX.GetLong(AppOpenPlayerPrefsKey);
            if (iOldTimestamp > 0L)
            {
                // The stored value is raw UtcNow ticks, so rebuilding a DateTime from it and
                // subtracting it from UtcNow compares like with like. Storing local-time ticks
                // instead would shift the difference by the UTC offset.
                DateTime oOldDateTime = new DateTime(iOldTimestamp);
                DateTime oCurrentDateTime = DateTime.UtcNow;
                TimeSpan oDifference = oCurrentDateTime - oOldDateTime;
                bOpenApp = oDifference.TotalMinutes >= GameServerDefs.GetData().GetAppOpenCooldown();
            }

            if (bOpenApp)
            {
                AppOpen();
            }

        }
        else
        {
            // The timestamp is written on every pause, so the cooldown is measured from the most
            // recent pause, not from the last logged app open.
            long iCurrentTime = DateTime.UtcNow.Ticks;
            UnityPrefs.PlayerPrefsX.SetLong(AppOpenPlayerPrefsKey, iCurrentTime);
            // Saves PlayerPrefs to disk immediately, so the timestamp survives if the OS ends the
            // process while the app is in the background.
            PlayerPrefs.Save();
        }
    }

    protected virtual void OnDisable()
    {
        // Removes this instance's subscriptions in one call instead of naming each handler added
        // in OnEnable.
        RenrenorTriggerManager.RemoveEvent(this);
    }

    /// <summary>
    /// Reports a handler failure as an analytics Error event with Critical severity. The name and
    /// message both carry the handler name, and the message also carries ex.Message, but not the
    /// stack trace. If no analytics manager is available, the exception is dropped silently.
    /// </summary>
    private void HandleEventException(string sEventName, System.Exception ex)
    {
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("name", "Exception in " + sEventName);
            eventParams.Add("severity", GameAnalyticsSDK.GAErrorSeverity.Critical);
            eventParams.Add("message", "An exception occurred in " + sEventName + ": " + ex.Message);
            oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Error, eventParams);
        }
    }

    /// <summary>
    /// Logs a Source resource event when a shop item is bought or watched. Parameter 0 must be a
    /// ShopItemData. Parameter 1, when present, is a product count. The event goes out only when
    /// the item's currency maps to HardCurrency or SoftCurrency and the quantity is positive.
    /// </summary>
    private void OnShopItemObtained(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<ShopItemData>(0))
        {
            // The count parameter is optional. If it is absent, processing continues as if the
            // count were one.
            if (pEvent.HasParam<int>(1))
            {
                int iProductCount = pEvent.GetParam<int>(1);

                // Any count other than one stops here. Example: a count of 3 returns without
                // logging, while a count of 1 goes on to build the event.
                if (iProductCount != 1)
                    return;
            }
            
            try
            {
                ShopItemData oShopItem = pEvent.GetParam<ShopItemData>(0);

                GameAnalyticsSDK.GAResourceFlowType oResourceType = GameAnalyticsSDK.GAResourceFlowType.Source;
                // CurrencyToString returns an empty string for any currency other than hard or
                // soft, which the check below uses to skip the event.
                string sItemType = CurrencyToString(oShopItem.GetItemCurrency());
                // The amount comes from GetQuantityHC whatever currency the item is tagged with.
                float fQuantity = oShopItem.GetQuantityHC();

                // Both conditions are required: an item in another currency, or with a quantity of
                // 0 or below, is not logged.
                if (!string.IsNullOrEmpty(sItemType) &&
                    fQuantity > 0)
                {
                    string sItemCategory = oShopItem.GetData();
                    string sItemName = oShopItem.GetProductName();
                    Dictionary<string, object> eParams = new Dictionary<string, object>();
                    eParams.Add("flowType", oResourceType);
                    eParams.Add("itemType", sItemCategory);
                    eParams.Add("itemId", sItemName);
                    eParams.Add("amount", fQuantity);
                    // The eventId ends with the item's category (GetData), while resourceCurrency
                    // carries the currency name.
                    eParams.Add("eventId", "Resource:Source:" + sItemCategory);
                    eParams.Add("resourceCurrency", sItemType);
                    oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                    PrintEvent("OnShopItemObtained", RenrenorAnalyticsEventType.Resource, eParams);
                }
            }
            catch (System.Exception e)
            {
                HandleEventException("OnShopItemObtained", e);
            }
        }
    }

    /// <summary>
    /// Logs a powerup purchase as two Resource events in a fixed order. First a Source of one unit
    /// of the powerup, with itemType Purchase and itemId set to the current panel. Then a Sink of
    /// the price in the currency spent, with itemId set to the powerup name and itemType set to
    /// ConsumablePurchase or PowerupUpgrade.
    /// </summary>
    private void OnPowerupBought(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<PowerupDataManager.PowerupItem>(0))
        {
            try
            {
                PowerupDataManager.PowerupItem oPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>(0);
                GameAnalyticsSDK.GAResourceFlowType oResourceType = GameAnalyticsSDK.GAResourceFlowType.Source;

                // For the first event, the powerup's name acts as the resource currency, so each
                // powerup type is tracked as its own resource.
                string sItemType = oPowerup.PowerUpName.ToString();
                float fQuantity = 1.0f;
                string sItemCategory = Purchase;
                string sItemName = GetCurrentPanel();

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("flowType", oResourceType);
                eParams.Add("itemType", sItemCategory);
                eParams.Add("itemId", sItemName);
                eParams.Add("amount", fQuantity);
                eParams.Add("resourceCurrency", sItemType);

                // Only consumable powerups get an explicit eventId on the Source event. Upgrades
                // are registered without one.
                if (oPowerup.Consumable)
                {
                    eParams.Add("eventId", "Resource:Source:ConsumablePowerup");
                }

                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);

                oResourceType = GameAnalyticsSDK.GAResourceFlowType.Sink;
				PowerupData.PowerupXmlReader.ItemLevel oPowerupItem = oPowerup.GetItemLevel();
                // The Sink amount is the price of the level just bought: the trigger comes after
                // the level-up, so it is the current level (GetItemLevelBuy is the next one).
                fQuantity = oPowerupItem.ObsPrice;
                sItemName = oPowerup.PowerUpName.ToString();
                // The same Consumable flag that chose the Source eventId also decides whether the
                // Sink counts as a consumable purchase or an upgrade.
                sItemCategory = oPowerup.Consumable ? ConsumablePurchase : PowerupUpgrade;

                // A currency type other than hard or soft leaves sItemType holding the powerup
                // name set earlier. The Sink is then recorded against that name, and its eventId
                // becomes "Resource:Sink:" plus the powerup name.
                if(oPowerupItem.CurrencyType == SHOP_ITEM_CURRENCY.HARD_CURRENCY)
                {
                    sItemType = HardCurrency;
                }
                else if(oPowerupItem.CurrencyType == SHOP_ITEM_CURRENCY.SOFT_CURRENCY)
                {
                    sItemType = SoftCurrency;
                }

                // The same dictionary is cleared and refilled for the Sink, so every key must be
                // added again. Nothing from the Source event carries over.
                eParams.Clear();
                eParams.Add("flowType", oResourceType);
                eParams.Add("itemType", sItemCategory);
                eParams.Add("itemId", sItemName);
                eParams.Add("amount", fQuantity);
                eParams.Add("resourceCurrency", sItemType);
                eParams.Add("eventId", "Resource:Sink:" + sItemType);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                // PrintEvent is called once, after the Sink, with the Sink's parameters.
                PrintEvent("OnPowerupBought", RenrenorAnalyticsEventType.Resource, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException("OnPowerupBought", e);
            }
        }
    }

    /// <summary>
    /// Logs an ad-watched powerup as a single Source of one unit with itemType Reward and itemId
    /// set to the current panel. No Sink is written because nothing was paid.
    /// </summary>
    private void OnPowerupAcquired(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<PowerupDataManager.PowerupItem>(0))
        {
            try
            {
                GameAnalyticsSDK.GAResourceFlowType oResourceType = GameAnalyticsSDK.GAResourceFlowType.Source;
                PowerupDataManager.PowerupItem oPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>(0);
                string sItemType = oPowerup.PowerUpName.ToString();
                float fQuantity = 1.0f;
                string sItemCategory = Reward;
                string sItemName = GetCurrentPanel();

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("flowType", oResourceType);
                eParams.Add("itemType", sItemCategory);
                eParams.Add("itemId", sItemName);
                eParams.Add("amount", fQuantity);
                eParams.Add("resourceCurrency", sItemType);

                // As in OnPowerupBought, only consumables carry the ConsumablePowerup eventId.
                if (oPowerup.Consumable)
                {
                    eParams.Add("eventId", "Resource:Source:ConsumablePowerup");
                }

                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                PrintEvent("OnPowerupAcquired", RenrenorAnalyticsEventType.Resource, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException("OnPowerupAcquired", e);
            }
        }
    }

    /// <summary>
    /// Logs soft currency granted as a reward. Parameter 0 is an int amount, which is converted to
    /// float. Example: an amount of 50 produces amount 50.0, itemType Reward, itemId set to the
    /// current panel and eventId "Resource:Source:SoftCurrency".
    /// </summary>
    private void OnSoftCurrencyRewarded(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<int>(0))
        {
            try
            {
                float fSC = pEvent.GetParam<int>(0);

                // Zero and negative amounts are ignored, so only actual gains are recorded as a
                // Source.
                if (fSC > 0.0f)
                {
                    string sItemId = GetCurrentPanel();

                    Dictionary<string, object> eParams = new Dictionary<string, object>();
                    eParams.Add("flowType", GameAnalyticsSDK.GAResourceFlowType.Source);
                    eParams.Add("itemType", Reward);
                    eParams.Add("itemId", sItemId);
                    eParams.Add("amount", fSC);
                    eParams.Add("resourceCurrency", SoftCurrency);
                    eParams.Add("eventId", "Resource:Source:" + SoftCurrency);
                    oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                    PrintEvent("OnSoftCurrencyRewarded", RenrenorAnalyticsEventType.Resource, eParams);
                }
            }
            catch (System.Exception e)
            {
                HandleEventException("OnSoftCurrencyRewarded", e);
            }
        }
    }

    /// <summary>
    /// Same flow as OnSoftCurrencyRewarded, tagged with HardCurrency. An amount of 0 or below is
    /// skipped.
    /// </summary>
    private void OnHardCurrencyRewarded(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<int>(0))
        {
            try
            {
                float fHC = pEvent.GetParam<int>(0);

                if (fHC > 0.0f)
                {
                    string sItemId = GetCurrentPanel();

                    Dictionary<string, object> eParams = new Dictionary<string, object>();
                    eParams.Add("flowType", GameAnalyticsSDK.GAResourceFlowType.Source);
                    eParams.Add("itemType", Reward);
                    eParams.Add("itemId", sItemId);
                    eParams.Add("amount", fHC);
                    eParams.Add("resourceCurrency", HardCurrency);
                    eParams.Add("eventId", "Resource:Source:" + HardCurrency);
                    oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                    PrintEvent("OnHardCurrencyRewarded", RenrenorAnalyticsEventType.Resource, eParams);
                }
            }
            catch (System.Exception e)
            {
                HandleEventException("OnHardCurrencyRewarded", e);
            }
        }
    }

    /// <summary>
    /// Logs a hard-to-soft currency conversion tied to a powerup as two Resource events. The soft
    /// currency gained goes out first as a Source with itemType SCConversion, then the hard
    /// currency spent as a Sink with itemType HCConversion, both with itemId set to the powerup
    /// name. Example: spending 5 hard for 500 soft logs a Source of 500 SoftCurrency, then a Sink
    /// of 5 HardCurrency.
    /// </summary>
    private void OnHardCurrencyToSoftCurrencyConversion(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        // All three parameters must be present with the expected types (int, int, PowerupItem at
        // indices 0, 1, 2). The amounts themselves are not checked for sign, unlike the rewarded
        // handlers.
        if (oAnalyticsManager != null &&
            pEvent.HasParam<int>(0) &&
            pEvent.HasParam<int>(1) &&
            pEvent.HasParam<PowerupDataManager.PowerupItem>(2))
        {
            try
            {
                float fHC = pEvent.GetParam<int>(0);
                float fSC = pEvent.GetParam<int>(1);
                PowerupDataManager.PowerupItem oPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>(2);

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("flowType", GameAnalyticsSDK.GAResourceFlowType.Source);
                eParams.Add("itemType", "SCConversion");
                eParams.Add("itemId", oPowerup.PowerUpName.ToString());
                eParams.Add("amount", fSC);
                eParams.Add("resourceCurrency", SoftCurrency);
                eParams.Add("eventId", "Resource:Source:" + SoftCurrency);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);

                // The dictionary is cleared and refilled for the Sink, so both events go out with
                // a complete and separate set of keys.
                eParams.Clear();
                eParams.Add("flowType", GameAnalyticsSDK.GAResourceFlowType.Sink);
                eParams.Add("itemType", "HCConversion");
                eParams.Add("itemId", oPowerup.PowerUpName.ToString());
                eParams.Add("amount", fHC);
                eParams.Add("resourceCurrency", HardCurrency);
                eParams.Add("eventId", "Resource:Sink:" + HardCurrency);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                PrintEvent("OnHardCurrencyToSoftCurrencyConversion", RenrenorAnalyticsEventType.Resource, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException("OnHardCurrencyToSoftCurrencyConversion", e);
            }
        }
    }

    /// <summary>
    /// Logs each item in a RewardData as its own Source event with itemType Reward and itemId set
    /// to the current panel. Powerup rewards use the powerup name as the currency and the
    /// ConsumablePowerup eventId. Hard and soft currency rewards use the currency name. Any other
    /// reward type, and any item with an amount of 0 or below, is skipped.
    /// </summary>
    private void OnRewardObtained(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<RewardData>(0))
        {

            try
            {
                RewardData oReward = pEvent.GetParam<RewardData>(0);

                string sItemType = Reward;
                string sItemId = GetCurrentPanel();
                string sCurrencyType = string.Empty;
                float fItemCount = 0;

                // The reward list is read as a GameRewardDataItem array. Each element gets its own
                // dictionary, so a skipped item adds no stray keys to the next one.
                GameRewardDataItem[] rewards = oReward.GetRewardsAll() as GameRewardDataItem[];

                for (int i = 0; i < rewards.Length; ++i)
                {
                    Dictionary<string, object> eventParams = new Dictionary<string, object>();
                    // Resetting the currency and count on every pass stops an unrecognised reward
                    // type from reusing the values of the item before it.
                    sCurrencyType = string.Empty;
                    fItemCount = 0;

                    if (rewards[i].IsRewardType<PowerUpName>())
                    {
                        PowerUpName ePowerupName = rewards[i].GetRewardEnum<PowerUpName>();
                        sCurrencyType = ePowerupName.ToString();
                        fItemCount = rewards[i].GetAmount();
                        eventParams.Add("eventId", "Resource:Source:ConsumablePowerup");
                    }
                    else if (rewards[i].IsRewardType<SHOP_ITEM_CURRENCY>())
                    {
                        SHOP_ITEM_CURRENCY eCurrencyType = rewards[i].GetRewardEnum<SHOP_ITEM_CURRENCY>();
                        sCurrencyType = CurrencyToString(eCurrencyType);
                        fItemCount = rewards[i].GetAmount();

                        // Currencies other than hard or soft map to an empty string, which gets no
                        // eventId here and is then rejected by the check below.
                        if (!string.IsNullOrEmpty(sCurrencyType))
                        {
                            eventParams.Add("eventId", "Resource:Source:" + sCurrencyType);
                        }
                    }

                    if (!string.IsNullOrEmpty(sCurrencyType) &&
                        fItemCount > 0)
                    {
                        eventParams.Add("flowType", GameAnalyticsSDK.GAResourceFlowType.Source);
                        eventParams.Add("itemType", sItemType);
                        eventParams.Add("itemId", sItemId);

                        eventParams.Add("amount", fItemCount);
                        eventParams.Add("resourceCurrency", sCurrencyType);                        
                        oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eventParams);
                        PrintEvent("OnRewardObtained", RenrenorAnalyticsEventType.Resource, eventParams);
                    }
                }
            }
            catch (System.Exception e)
            {
                HandleEventException("OnRewardObtained", e);
            }
        }
    }

    /// <summary>
    /// Logs choosing a powerup for a run as a Sink of one unit with itemType Run. The itemId is the
    /// profile's games-played count as text. Example: with 12 games played, itemId is "12",
    /// resourceCurrency is the powerup name, and eventId is "Resource:Sink:ConsumablePowerup".
    /// </summary>
    private void OnPowerupSelected(RenrenorTriggerEvent pEvent)
    {
		IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<PowerupDataManager.PowerupItem>(0))
        {
            try
            {
                PowerupDataManager.PowerupItem oPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>(0);

                string sItemType = oPowerup.PowerUpName.ToString();
                float fItemCount = 1;
                string sItemCategory = Run;
                string sItemId = Profile.GamesPlayed.ToString();

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("flowType", GameAnalyticsSDK.GAResourceFlowType.Sink);
                eParams.Add("itemType", sItemCategory);
                eParams.Add("itemId", sItemId);
                eParams.Add("amount", fItemCount);
                eParams.Add("resourceCurrency", sItemType);
                eParams.Add("eventId", "Resource:Sink:ConsumablePowerup");
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.Resource, eParams);
                PrintEvent("OnPowerupSelected", RenrenorAnalyticsEventType.Resource, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException("OnPowerupSelected", e);
            }
        }
    }

    /// <summary>
    /// Starts a run event only for GameMode.Normal, and only when a positive pause timestamp is
    /// stored and at least the app-open cooldown has passed since that pause. Unlike
    /// OnApplicationPause, a missing timestamp does not count as elapsed, and this method never
    /// updates the timestamp.
    /// </summary>
    private void OnInitGame(RenrenorTriggerEvent pEvent)
    {
        if (pEvent.HasParam<GameMode>(0))
        {

            GameMode eGameMode = pEvent.GetParam<GameMode>(0);

            if (eGameMode == GameMode.Normal)
            {

                long iOldTimestamp = UnityPrefs.PlayerPrefsX.GetLong(AppOpenPlayerPrefsKey);

                if(iOldTimestamp > 0L)
                {
                    DateTime oOldDateTime = new DateTime(iOldTimestamp);
                    DateTime oCurrentDateTime = System.DateTime.UtcNow;
                    var differenceTime = oCurrentDateTime - oOldDateTime;

                    if(differenceTime.TotalMinutes >= GameServerDefs.GetData().GetAppOpenCooldown())
                    {
                        StartRun();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers the start-run UserInteraction event with name "OnInitGame" and eventId
    /// "StartFlow:Action:StartRun". OnInitGame calls it only after its mode and cooldown checks
    /// pass.
    /// </summary>
    private void StartRun()
    {
        string sTriggerEventName = "OnInitGame";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            try
            {
                string sEventId = "StartFlow:Action" + ":StartRun";
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Registers a ranking tap with eventId "UIClicks:Ranking:Global" or
    /// "UIClicks:Ranking:Friends", depending on the flag passed by the lambdas in OnEnable.
    /// </summary>
    private void OnTapRanking(bool bGlobal)
    {
		string sTriggerEventName = "OnTapRanking";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            try
            {
                string sEventId = "UIClicks:Ranking" + ":" + (bGlobal ? "Global" : "Friends");
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Registers the app-open event with eventId "StartFlow:Organic:AppOpen". OnApplicationPause
    /// calls it on resume once the cooldown check passes.
    /// </summary>
    private void AppOpen()
    {
        // The event name reuses the PlayerPrefs key constant, so renaming that key also renames
        // this event.
        string sTriggerEventName = AppOpenPlayerPrefsKey;
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            try
            {
                string sEventId = "StartFlow:Organic" + ":AppOpen";
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs one "Player:Segment:&lt;tag&gt;" UserInteraction event per tag from the
    /// PlayerSegmentSystem singleton when the main menu finishes loading. Nothing is sent if the
    /// singleton has no instance or returns no tags.
    /// </summary>
    private void OnGameLoaded(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnGameLoaded";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            SingletonClass<PlayerSegmentSystem>.HasInstance())
        {
            try
            {
                string[] tags = SingletonClass<PlayerSegmentSystem>.GetInstance().GetTags();                

                for (int i = 0; i < tags.Length; ++i)
                {
                    string sEventId = "Player:Segment" + ":" + tags[i];
                    Dictionary<string, object> eParams = new Dictionary<string, object>();
                    eParams.Add("name", sTriggerEventName);
                    eParams.Add("eventId", sEventId);
                    oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                    PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
                }
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs the opening of the notification center or reward center popup. Any other panel that
    /// raises the wake event is ignored. Example: a RewardCenterPopup opening while the gameplay
    /// HUD is not open gives "UIClicks:&lt;full type name&gt;:MainMenu".
    /// </summary>
    private void OnPopupOpened(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnPopupOpened";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            try
            {
                if (pEvent.HasParam<NotificationCenterPopup>(0) ||
                    pEvent.HasParam<RewardCenterPopup>(0))
                {
                    // Read as the UIRenrenorPanel base type; the check above has already narrowed
                    // it to one of the two popups.
                    UIRenrenorPanel oPanel = pEvent.GetParam<UIRenrenorPanel>(0);
					// GetType().ToString() gives the namespace-qualified type name, unlike
					// GetCurrentPanel, which uses the short Name.
					string sStateName = oPanel.GetType().ToString();
                    // The second segment is "Results" whenever the gameplay HUD window is open,
                    // and "MainMenu" otherwise.
                    string sPanelName = UIWindowManager.IsOpen<GameplayHUDWindow>() ? "Results" : "MainMenu";
                    string sEventId = "UIClicks" + ":" + sStateName + ":" + sPanelName;
					Dictionary<string, object> eParams = new Dictionary<string, object>();
					eParams.Add("name", sTriggerEventName);
					eParams.Add("eventId", sEventId);
					oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                    PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
                }
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs the end of a node in the "Scene Preload" coroutine tree. Nodes from other trees, or
    /// with no owner tree, return without logging. The eventId is "&lt;flow&gt;:&lt;node name
    /// without spaces&gt;:Finish", with the flow prefix chosen by the FirstLogin pref.
    /// </summary>
    private void OnScenePreloadNodeFinished(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnNodeFinished";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if(oAnalyticsManager != null &&
            pEvent.HasParam<BaseCoroutineNode>(0))
        {
            try
            {
                BaseCoroutineNode oPreloadNode = pEvent.GetParam<BaseCoroutineNode>(0);

                // The null check comes first, so a node with no tree returns before its Name is
                // read.
                if (oPreloadNode.OwnerTree == null ||
                    oPreloadNode.OwnerTree.Name != "Scene Preload")
                    return;
                
                string sEventId = string.Empty;
                // Spaces are removed so the node name fits as a single eventId segment. Example:
                // "Load Assets" becomes "LoadAssets".
                string sPreloadNodeName = oPreloadNode.name.Replace(" ", string.Empty);

                // FirstLogin defaults to true when unset and is only read here. The prefixes
                // "FirstInitializationFlow" and "InitializationFlow" differ from the
                // "FirstInitFlow" and "InitFlow" that OnScenePreloadNodeStarted builds.
                bool bFirstLogin = UnityPrefs.PlayerPrefsX.GetBool("FirstLogin", true);

                if (bFirstLogin)
                {
                    sEventId = "FirstInitializationFlow" + ":" + sPreloadNodeName + ":" + "Finish";
                }
                else
                {
                    sEventId = "InitializationFlow" + ":" + sPreloadNodeName + ":" + "Finish";
                }
                
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Start counterpart of OnScenePreloadNodeFinished: same tree filter, same space stripping and
    /// same FirstLogin choice, with eventIds ending in ":Start" and using the shorter InitFlow
    /// prefixes.
    /// </summary>
    private void OnScenePreloadNodeStarted(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnNodeStarted";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

		if (oAnalyticsManager != null &&
            pEvent.HasParam<BaseCoroutineNode>(0))
        {
            try
            {
                BaseCoroutineNode oPreloadNode = pEvent.GetParam<BaseCoroutineNode>(0);

                if (oPreloadNode.OwnerTree == null ||
                    oPreloadNode.OwnerTree.Name != "Scene Preload")
                    return;
                
                string sEventId = string.Empty;
                string sPreloadNodeName = oPreloadNode.name.Replace(" ", string.Empty);

                bool bFirstLogin = UnityPrefs.PlayerPrefsX.GetBool("FirstLogin", true);

                if (bFirstLogin)
                {
                    sEventId = "FirstInitFlow" + ":" + sPreloadNodeName + ":" + "Start";
                }
                else
                {
                    sEventId = "InitFlow" + ":" + sPreloadNodeName + ":" + "Start";
                }                
                
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs a banner result as three UserInteraction events in order:
    /// "Ads:Overview:&lt;vendor&gt;", "Ads:BannerAd:&lt;current panel&gt;", then
    /// "Ads:BannerResult:Yes" or "Ads:BannerResult:No". Parameter 0 is the vendor string and
    /// parameter 2 the finished flag. Index 1 is neither checked nor read.
    /// </summary>
    private void OnBannerResult(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnBannerResult";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<string>(0) &&
            pEvent.HasParam<bool>(2))
        {
            try
            {
                string sAdVendor = pEvent.GetParam<string>(0);
                bool bUserFinish = pEvent.GetParam<bool>(2);
                
                string sEventId = string.Empty;

                sEventId = "Ads:Overview" + ":" + sAdVendor;
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);

                // The panel comes from GetCurrentPanel and may be empty, which leaves a trailing
                // colon in the eventId.
                sEventId = "Ads:BannerAd" + ":" + GetCurrentPanel();
                eParams.Clear();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);

                sEventId = "Ads:BannerResult" + ":" + (bUserFinish ? "Yes" : "No");
                eParams.Clear();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Same three-event sequence as OnBannerResult for interstitials. The last segment comes from
    /// AdResultToString, so a result that is neither Finished nor Failed is logged as
    /// "Unavailable".
    /// </summary>
    private void OnInterstitialAdResult(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnInterstitialAdResult";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<string>(0) &&
            pEvent.HasParam<RenrenorAdSystem.AdResult>(2))
        {
            try
            {
                string sAdVendor = pEvent.GetParam<string>(0);
                RenrenorAdSystem.AdResult eAdResult = pEvent.GetParam<RenrenorAdSystem.AdResult>(2);
                
				string sEventId = string.Empty;

                sEventId = "Ads:Overview" + ":" + sAdVendor;
				Dictionary<string, object> eParams = new Dictionary<string, object>();
				eParams.Add("name", sTriggerEventName);
				eParams.Add("eventId", sEventId);
				oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);

                sEventId = "Ads:InterstitialAd" + ":" + GetCurrentPanel();
                eParams.Clear();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);

                sEventId = "Ads:InterstitialAdResult" + ":" + AdResultToString(eAdResult);
                eParams.Clear();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

	/// <summary>
	/// Same three-event sequence for rewarded ads, with one difference: the middle event uses the
	/// placement string in parameter 1 instead of the current panel. All three parameters must be
	/// present.
	/// </summary>
	private void OnRewardAdResult(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnRewardAdResult";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

		if (oAnalyticsManager != null &&
            pEvent.HasParam<string>(0) &&
            pEvent.HasParam<string>(1) &&
            pEvent.HasParam<RenrenorAdSystem.AdResult>(2))
        {
            try
            {
                string sAdVendor = pEvent.GetParam<string>(0);
                string sAdPlacement = pEvent.GetParam<string>(1);
                RenrenorAdSystem.AdResult eAdResult = pEvent.GetParam<RenrenorAdSystem.AdResult>(2);
                
                string sEventId = string.Empty;

                sEventId = "Ads:Overview" + ":" + sAdVendor;
				Dictionary<string, object> eParams = new Dictionary<string, object>();
				eParams.Add("name", sTriggerEventName);
				eParams.Add("eventId", sEventId);
				oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);

                sEventId = "Ads:RewardAd" + ":" + sAdPlacement;
                eParams.Clear();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);

                sEventId = "Ads:RewardAdResult" + ":" + AdResultToString(eAdResult);
                eParams.Clear();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs a Game Center authentication as "SocialFlow:&lt;service&gt;Login:&lt;panel&gt;". The
    /// service name comes from the social object's implementation and is joined to "Login" without
    /// a separator. Example: a service "Svc" on panel "MainMenuWindow" gives
    /// "SocialFlow:SvcLogin:MainMenuWindow".
    /// </summary>
    private void OnGameCenterLogin(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnGameCenterLogin";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null                        &&
            pEvent.HasParam<RenrenorSocialGameCenter>(0)          )
        {
            try
            {
                var socialGameCenter = pEvent.GetParam<RenrenorSocialGameCenter>(0);

                string sNetworkName = socialGameCenter.Implementation.GetServiceName();
                string sPanelName = GetCurrentPanel();

                string sEventId = "SocialFlow:" + sNetworkName + "Login" + ":" + sPanelName;

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs a friend invite as "SocialFlow:FriendInvite:&lt;panel&gt;". No event parameters are
    /// read, and an empty panel leaves a trailing colon.
    /// </summary>
    private void OnFacebookInvite(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnFacebookInvite";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            try
            {
                string sPanelName = GetCurrentPanel();                
                string sEventId = "SocialFlow:FriendInvite" + ":" + sPanelName;

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs a Facebook login as "SocialFlow:FacebookLogin:&lt;panel&gt;". When no panel is current,
    /// the name falls back to "LoadingMainMenu", since the login can complete before any panel is
    /// shown.
    /// </summary>
    private void OnFacebookLogin(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnFacebookLogin";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null)
        {
            try
            {
                string sPanelName = GetCurrentPanel();
                if(string.IsNullOrEmpty(sPanelName))
                {
                    sPanelName = "LoadingMainMenu";
                }

                string sEventId = "SocialFlow:FacebookLogin" + ":" + sPanelName;

                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs the music volume as an integer step: the float parameter is multiplied by 10 and
    /// rounded. Example: 0.75 becomes 7.5, which Mathf.RoundToInt rounds to 8, giving
    /// "UIClicks:Settings:Music:8". 0.25 becomes 2.5, which rounds to the even value 2.
    /// </summary>
    private void OnMusicVolumeChanged(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnMusicVolumeChanged";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<float>(0))
        {
            try
            {
                int iMusicIndex = Mathf.RoundToInt(pEvent.GetParam<float>(0) * 10.0f);
                string sEventId = "UIClicks:Settings:Music" + ":" + iMusicIndex;
                
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Same scaling as OnMusicVolumeChanged for the sound effects volume. A value of 1.0 gives
    /// "UIClicks:Settings:SoundFX:10", and 0.0 gives step 0.
    /// </summary>
    private void OnFXVolumeChanged(RenrenorTriggerEvent pEvent)
    {
        string sTriggerEventName = "OnFXVolumeChanged";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<float>(0))
        {
            try
            {
                int iFXIndex = Mathf.RoundToInt(pEvent.GetParam<float>(0) * 10.0f);
                string sEventId = "UIClicks:Settings:SoundFX" + ":" + iFXIndex;
                
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs a country change with both country flags, from parameter 0 and parameter 1. The eventId
    /// has no colon between "ChangedTo" and the new flag. Example: flags A and B give
    /// "Settings:A:ChangedToB".
    /// </summary>
    private void OnCountryChange(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnCountryChange";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<CountryData>(0) &&
            pEvent.HasParam<CountryData>(1))
        {
            try
            {
                CountryData oFromCountry = pEvent.GetParam<CountryData>(0);
                CountryData oToCountry = pEvent.GetParam<CountryData>(1);

                string sEventId = "Settings" + ":" + oFromCountry.Flag + ":" + "ChangedTo" + oToCountry.Flag;
                Dictionary<string, object> eParams = new Dictionary<string, object>();
                eParams.Add("name", sTriggerEventName);
                eParams.Add("eventId", sEventId);
                oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Logs a language change as "UIClicks:Settings:&lt;language&gt;", using the string from
    /// parameter 0 as passed.
    /// </summary>
    private void OnLanguageChange(RenrenorTriggerEvent pEvent)
    {
		string sTriggerEventName = "OnLanguageChange";
        IRenrenorAnalyticsManager oAnalyticsManager = RenrenorDirect.AnalyticsManager;

        if (oAnalyticsManager != null &&
            pEvent.HasParam<string>(0))
        {
            try
            {
                string sLanguage = pEvent.GetParam<string>(0);

                string sEventId = "UIClicks:Settings" + ":" + sLanguage;
				Dictionary<string, object> eParams = new Dictionary<string, object>();
				eParams.Add("name", sTriggerEventName);
				eParams.Add("eventId", sEventId);
				oAnalyticsManager.RegisterEvent(RenrenorAnalyticsEventType.UserInteraction, eParams);
                PrintEvent(sTriggerEventName, RenrenorAnalyticsEventType.UserInteraction, eParams);
            }
            catch (System.Exception e)
            {
                HandleEventException(sTriggerEventName, e);
            }
        }
    }

    /// <summary>
    /// Maps hard and soft currency to their names. Every other value maps to an empty string, which
    /// the resource handlers treat as a reason to skip or leave out the eventId.
    /// </summary>
    private string CurrencyToString(SHOP_ITEM_CURRENCY eCurrency)
    {
        if (eCurrency == SHOP_ITEM_CURRENCY.HARD_CURRENCY)
            return HardCurrency;
        
        if (eCurrency == SHOP_ITEM_CURRENCY.SOFT_CURRENCY)
            return SoftCurrency;
        
        return string.Empty;
    }

    /// <summary>
    /// Maps an ad result to the final eventId segment: Finished gives "Yes", Failed gives "No", and
    /// any other value, including ones added to the enum later, gives "Unavailable".
    /// </summary>
    private string AdResultToString(RenrenorAdSystem.AdResult eAdResult)
    {
        switch (eAdResult)
        {
            case RenrenorAdSystem.AdResult.Finished: return "Yes";
            case RenrenorAdSystem.AdResult.Failed: return "No";
            default: return "Unavailable";
        }
    }

    /// <summary>
    /// Returns the short type name of the current UI panel, or an empty string when none is open.
    /// Many handlers put this value straight into itemId or an eventId segment.
    /// </summary>
    private string GetCurrentPanel()
    {
        var oCurrentPanel = Solmevio.Utils.RenrenorNGUITools.GetCurrentPanel();
        if (oCurrentPanel != null)
        {
            return oCurrentPanel.GetType().Name;
        }

        return string.Empty;
    }

    private void PrintEvent(string sEventName, RenrenorAnalyticsEventType eType, Dictionary<string, object> pDict)
    {
    }

}
