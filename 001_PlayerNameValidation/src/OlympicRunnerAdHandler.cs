/*
 * Game ad handler that ties ad calls to game triggers and passes ad results back out as triggers.
 * While enabled, two listeners on OnInitGame run when a game starts. One shows a loaded
 * interstitial in quick mode, or preloads it if none is loaded. The other preloads the
 * SecondChance reward. Methods tagged AdEventHandler take the ad system's results per event and
 * type and raise the matching AD_TRIGGER event with the service name. Private helpers gate banner
 * and reward work on the panel type in a trigger's first parameter.
 */
using UnityEngine;

using Solmevio;
using Solmevio.Trigger;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;

public class OlympicRunnerAdHandler : RenrenorAdHandler {

    protected virtual void OnEnable()
    {
        // Each concern is its own listener on the same trigger, so the interstitial and reward
        // logic stay independent.
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnInitGame, (RenrenorTriggerEvent pEvent) => {
            ShowOrPreloadInterstitial(pEvent, AD_TYPE.Interstitial.ToString());
        });

        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnInitGame, (RenrenorTriggerEvent pEvent) => {
            PreloadRewards(pEvent, AD_TYPE.SecondChance.ToString());
        });
    }

    protected virtual void OnDisable()
    {
        // Counterpart of the AddEvent calls in OnEnable, which register again on each re-enable.
        RenrenorTriggerManager.RemoveEvent(this);
    }

	// Show interstitial before a match starts on quick game open that is not homepanel.
	private void ShowOrPreloadInterstitial (RenrenorTriggerEvent pEvent, string sEventName) 
	{
		// The first trigger parameter must be a GameMode; without it the trigger is ignored.
		if (pEvent.HasParam<GameMode>(0))
		{
			GameMode gameMode = pEvent.GetParam<GameMode>(0);
			// CanShowEvent runs without its availability check, which is done below, and a true
			// result means RenrenorDirect.AdSystem was non-null.
			if (gameMode == GameMode.QUICK 
				&& AdSystemHelper.CanShowEvent(sEventName))
			{
                // An interstitial already loaded is shown now; otherwise a preload starts so a
                // later QUICK game can show one.
                if (RenrenorDirect.AdSystem.AreAdsAvailable(sEventName))
                {
                    RenrenorDirect.AdSystem.ShowAd(sEventName);
                }
                else
                {
                    RenrenorDirect.AdSystem.PreloadAd(sEventName);
                }
			}
		}
	}
    #region Banner
    /// <summary>
    /// Acts only when the trigger's first parameter is a panel of type T, so one method serves any
    /// panel.
    /// </summary>
    private void ShowOrPreloadBannersOnEventPanel<T>(RenrenorTriggerEvent pEvent, params string[] lEventNames) where T : UIRenrenorPanel
    {
        if (pEvent.HasParam<T>(0))
        {
            ShowOrPreloadBanners(lEventNames);
        }
    }
	
	
	// Show banner on specific panels
	private void ShowOrPreloadBanners (params string[] lEventNames) 
	{
        // Each name is checked and handled on its own; one blocked name does not stop the rest.
        if (RenrenorDirect.AdSystem != null && lEventNames != null)
        {
            for (int i = 0; i < lEventNames.Length; i++)
            {
                var sEventName = lEventNames[i];
                if (AdSystemHelper.CanShowEvent(sEventName))
                {
                    // Banners have their own availability and show/preload calls, separate from
                    // full-screen ads.
                    if (RenrenorDirect.AdSystem.AreBannersAvailable(sEventName))
                    {
                        RenrenorDirect.AdSystem.ShowBanner(sEventName);
                    }
                    else
                    {
                        RenrenorDirect.AdSystem.PreloadBanner(sEventName);
                    }
                }
            }
        }
    }
    #endregion
    #region RewardedAd
    /// <summary>
    /// Preloads every listed event that passes CanShowEvent, whatever the trigger carries.
    /// </summary>
    private void PreloadRewards(RenrenorTriggerEvent pEvent, params string[] lEventNames)
    {
        if (lEventNames != null)
        {
            for (int i = 0; i < lEventNames.Length; i++)
            {
                var sEventName = lEventNames[i];
                if (AdSystemHelper.CanShowEvent(sEventName))
                {
                    RenrenorDirect.AdSystem.PreloadAd(sEventName);
                }
            }
        }
    }


	private void PreloadRewardsOnEventPanel<T>(RenrenorTriggerEvent pEvent, params string[] lEventNames) where T : UIRenrenorPanel
	{
		// Same as PreloadRewards, but only when the trigger's first parameter is a panel of type
		// T.
		if (pEvent.HasParam<T>(0) 
			&& lEventNames != null)
		{
			for(int i = 0 ; i < lEventNames.Length; ++i)
			{
				var sEventName = lEventNames[i];
				if(AdSystemHelper.CanShowEvent(sEventName))
				{
					RenrenorDirect.AdSystem.PreloadAd(sEventName);
				}
			}
		}
	}

	#endregion

    private void HideBannerOnEventPanel<T>(RenrenorTriggerEvent pEvent) where T : UIRenrenorPanel
    {
        // Hides the banner only when the trigger's first parameter is a panel of type T.
        if (pEvent.HasParam<T>(0))
        {
            HideBanner();
        }
    }
    
    private void HideBanner()
    {
        if (RenrenorDirect.AdSystem != null)
        {
            RenrenorDirect.AdSystem.HideBanner();
        }
    }
    
    #region Ad Event Handlers
    /// <summary>
    /// Forwards the banner's shown flag with the AD_TYPE value itself as the event parameter.
    /// </summary>
    [AdEventHandler(AD_TYPE.Loading, RenrenorAdType.BANNER)]
    protected virtual void LoadingEventAdEventHandler(string sServiceName, bool bShown)
    {
        RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnBannerResult, sServiceName, AD_TYPE.Loading, bShown);
    }
    
    /*
     * All handlers should receive a string as the first parameter with the name of the network where the event is occurring
     */
    
    [AdEventHandler(AD_TYPE.SecondChance, RenrenorAdType.REWARD)]
    protected virtual void SecondChanceEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
    {
        // Reward results carry the event name as a string, while the banner and interstitial
        // handlers pass the AD_TYPE value, so OnRewardAdResult listeners read a string there.
        RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, AD_TYPE.SecondChance.ToString(), eAdResult);
    }
    [AdEventHandler(AD_TYPE.RewardPowerup, RenrenorAdType.REWARD)]
    protected virtual void RewardPowerupEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
    {
        RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, AD_TYPE.RewardPowerup.ToString(), eAdResult);
    }
    [AdEventHandler(AD_TYPE.RewardRuby, RenrenorAdType.REWARD)]
    protected virtual void RewardRubyEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
    {
        RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, AD_TYPE.RewardRuby.ToString(), eAdResult);
    }

	[AdEventHandler (AD_TYPE.Interstitial, RenrenorAdType.INTERSTITIAL)]
    protected virtual void InterstitialEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult)
    {
        // The AD_TYPE value, not its name, goes out with OnInterstitialAdResult.
        RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnInterstitialAdResult, sServiceName, AD_TYPE.Interstitial, eAdResult);
    }
    #endregion
}
