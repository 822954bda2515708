using UnityEngine;
using UnityEngine.Advertisements;

using System;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using Solmevio;

/// <summary>
/// Solmevio Unity ads, wrapper for Unity's advertisement system.
/// </summary>
public class RenrenorUnityAds : MonoBehaviour, IRenrenorAdvertisement
{
	private const string DEBUG_TITLE = "[RenrenorUnityAds]: ";
	private const string ZONE_ID_KEY = "UnityAdsNetwork";
	
    private AdNetworkConfig m_pAdNetworkConfig = null;
    
	#region IRenrenorAdvertisement
	public void InitializeAd(AdSystemConfig pConfiguration)
	{
		AdNetworkConfig tNetworkConfig;
		if(pConfiguration != null
			&& pConfiguration.AdNetworks.TryGetValue (ZONE_ID_KEY, out tNetworkConfig))
		{
			m_pAdNetworkConfig = tNetworkConfig;
		}
#if RENRENOR_SHOULD_ENABLE_ADS_LOG
		else
		{
			Debug.LogError(DEBUG_TITLE + "You have 2 zones with the same name.");
		}
#endif
	}

	public bool IsAdInitialized()
	{
		return Advertisement.isInitialized && this.isActiveAndEnabled && m_pAdNetworkConfig != null;
	}

	public bool IsPlayingAd()
	{
		return Advertisement.isShowing;
	}

	public bool IsPreloadingAd()
	{
		return false;
	}

	public bool AreAdsAvailable(AdEvent pAdEvent)
	{
		string sZoneID = string.Empty;
		if(this.isActiveAndEnabled && m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneID))
		{
			return Advertisement.IsReady(sZoneID);
		}
		return false;
	}

	public void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> OnAdFinished)
	{
		string sZoneID = string.Empty;
		if(m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneID))
		{
			ShowOptions tOptions = new ShowOptions();
			tOptions.resultCallback = (ShowResult eResult) =>
			{
				if(eResult == ShowResult.Failed)
				{
					if(OnAdFinished != null)
					{
						OnAdFinished(RenrenorAdSystem.AdResult.ERROR);
					}
				}
				else if(eResult == ShowResult.Skipped)
				{
					if(OnAdFinished != null)
					{
						OnAdFinished(RenrenorAdSystem.AdResult.ABORT);
					}
				}
				else
				{
					if(OnAdFinished != null)
					{
						OnAdFinished(RenrenorAdSystem.AdResult.COMPLETE);
					}
				}
			};
			Advertisement.Show(sZoneID, tOptions);
		}
		else
		{
			if(OnAdFinished != null)
			{
				OnAdFinished(RenrenorAdSystem.AdResult.ERROR);
			}
		}
	}

	public void PreloadAd (AdEvent pAdEvent, Action< bool, string > dOnAvailabilityResponse)
	{
        if (AreAdsAvailable(pAdEvent))
        {
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(true, string.Empty);
            }
        }
        else
        {
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(false, "Unity Ads does not support Preload.");
            }
        }
	}
    public int Priority
    {
		get
		{
			if(m_pAdNetworkConfig != null)
			{
				return m_pAdNetworkConfig.Priority;
			}
			return int.MaxValue;
		}
    }
	public float NetworkCooldown
	{
		get
		{
			if(m_pAdNetworkConfig != null)
			{
				return m_pAdNetworkConfig.NetworkCooldown;
			}
			return 0;
		}
	}
	#endregion
}
