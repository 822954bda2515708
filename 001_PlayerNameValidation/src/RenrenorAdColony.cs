using System;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using Solmevio.CodeUtilities;

/// <summary>
/// AdColony wrapper class which acts as a loose coupling between RenrenorAdSystem and Adcolony SDK. AdColony plugin is a third party SDK and is added to the project
/// during project instantiation. RenrenorAdSystem however cannot have a direct dependency towards Adcolony because we want to keep the code neat and agnostic of 
/// any ad system. This class serves as an implementation of a private interface defined in RenrenorAdSystem, to access AdColony.
/// </summary>
public class RenrenorAdColony : MonoBehaviour, IRenrenorAdvertisement
{
	#region Constants

	const string DEBUG_TITLE = "[RenrenorAdColony]: ";
	const string ZONE_ID_KEY = "AdColonyNetwork";
	const string APP_ID = "AndroidAppId";
	const string APP_VERSION = "AppVersion";

	#endregion

	#region Variables

	bool m_bInitialized;
	bool m_bIsPlayingAd;

	Action<RenrenorAdSystem.AdResult> m_pOnAdFinished;
	AdNetworkConfig m_pAdNetworkConfig;

	#endregion

	#region Life Cycle

	/// <summary>
	/// If the AdColony component is not attached then attach it!
	/// Also register events related to V4VC and Video Ad finishes .
	/// </summary>
	protected virtual void OnEnable()
	{
		// The wrapper needs an AdColony component on the same GameObject, so one is added if
		// missing.
		AdColony pAc = GetComponent<AdColony>();
		if (pAc == null)
		{
			gameObject.AddComponent<AdColony>();
		}

		// These callbacks are static fields set with assignment, so the most recently enabled
		// wrapper replaces any earlier handler. Both callbacks clear the playing flag and drop the
		// stored callback, so each ad reports at most once.
		AdColony.OnVideoFinished = (bool bAdFinished)=>
		{
			m_bIsPlayingAd = false;
			if (m_pOnAdFinished != null)
			{
				if (bAdFinished)
				{
					m_pOnAdFinished(RenrenorAdSystem.AdResult.Success);
				}
				else
				{
					m_pOnAdFinished(RenrenorAdSystem.AdResult.Failed);
				}
			}
			m_pOnAdFinished = null;
		};

		// The reward name and amount from AdColony are not used; callers only learn Success or
		// Failed.
		AdColony.OnV4VCResult = (bool bAdFinished, string sItemName, int iItemAmount)=>
		{
			m_bIsPlayingAd = false;
			if (m_pOnAdFinished != null)
			{
				if (bAdFinished)
				{
					m_pOnAdFinished(RenrenorAdSystem.AdResult.Success);
				}
				else
				{
					m_pOnAdFinished(RenrenorAdSystem.AdResult.Failed);
				}
			}
			m_pOnAdFinished = null;
		};
	}

	#endregion

	#region IRenrenorAdvertisement

	/// <summary>
	/// Configure AdColony with App ID and Version which are available under the <network> tag. Different zones can be added,
	/// which lets u unlock features for more rewards.
	/// </summary>
	public void InitializeAd(AdSystemConfig pConfiguration)
	{
		AdNetworkConfig pAdNetworkConfig;
		if (pConfiguration != null && pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out pAdNetworkConfig))
		{
			m_pAdNetworkConfig = pAdNetworkConfig;
			// At least one zone is required. Zone ids are passed in the dictionary's value order.
			if (m_pAdNetworkConfig.Zones != null && m_pAdNetworkConfig.Zones.Count > 0)
			{
				string[] sZones = new string[m_pAdNetworkConfig.Zones.Count];
				m_pAdNetworkConfig.Zones.Values.CopyTo(sZones, 0);

				string sAppVersion = GetAppVersion();
				string sAppId = m_pAdNetworkConfig.GetConfigValue(APP_ID);

				// m_bInitialized stays false unless both the version string and the app id are
				// present.
				if(!string.IsNullOrEmpty(sAppVersion) && !string.IsNullOrEmpty(sAppId))
				{
					AdColony.Configure(sAppVersion, sAppId, sZones);
					m_bInitialized = true;
				}
				else
				{
					Debug.LogWarning(DEBUG_TITLE + "Either AppVersion or AppId is null!");
				}
			}
			else
			{
				Debug.LogWarning(DEBUG_TITLE + "AdColony needs atleast one zone!");
			}
		}
		else
		{
			Debug.LogWarning(DEBUG_TITLE + "AdSystemConfig is either null or AdColony is not configured in the xml!");
		}
	}

	/// <summary>
	/// Check if the ad manager has initilaized successfully or not!
	/// </summary>
	/// <returns>true, if is ad initialized, false otherwise.</returns>
	public bool IsAdInitialized()
	{
		// Also false while the component is disabled, even after a successful initialization.
		return m_bInitialized && this.isActiveAndEnabled;
	}

	/// <summary>
	/// Check if the ad manager is currently playing any ad.
	/// </summary>
	/// <returns>true, if is playing ad, false otherwise.</returns>
	public bool IsPlayingAd()
	{
		return m_bIsPlayingAd;
	}

	/// <summary>
	/// AdColony does not have the concept of Preloading ads. Always returns false.
	/// </summary>
	/// <returns>Always False.</returns>
	public bool IsPreloadingAd()
	{
		return false;
	}

	/// <summary>
	/// Check if ad is available for the given zone. Performs a few checks:
	/// 1. Check if the ad component is active and enabled.
	/// 2. Check if the dictionary has any data related to the requested zone.
	/// 3. If it is a V4VC (Video for virtual currency) event, then check if V4VC is available otherwise
	/// 	check if any kind of ad is available for the given zone.
	/// </summary>
	/// <param name="pAdEvent">Ad event.</param>
	/// <returns>true, if ads are available, false otherwise.</returns>
	public bool AreAdsAvailable(AdEvent pAdEvent)
	{
		bool bIsAvailable = false;
		string sZone = string.Empty;
		// The event's zone name must map to a configured zone id. Rewarded events, those with a
		// Reward, check only V4VC availability, while ShowAd falls back to a plain video.
		if(this.isActiveAndEnabled && m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZone))
		{
			if (pAdEvent.Reward != null)
			{
				bIsAvailable = AdColony.IsV4VCAvailable(sZone);
			}
			else
			{
				bIsAvailable = AdColony.IsVideoAvailable(sZone);	
			}	
		}
		return bIsAvailable;
	}

	/// <summary>
	/// If AdColony is not playing any ad. Check if ad is available for the zone and show it.
	/// If ad is not available the invoke the OnAdFinished completion handler with AdResult.NotAvailable.
	/// It is an important delegate, so invoke it properly!
	/// </summary>
	/// <param name="pAdEvent">Ad event.</param>
	/// <param name="OnAdFinished">On ad finished.</param>
	public void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> OnAdFinished)
	{
		if(!m_bIsPlayingAd)
		{
			string sZone = string.Empty;
			if(m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZone))
			{
				// A rewarded event with no V4VC available falls through to a plain video for the
				// same zone.
				if (pAdEvent.Reward != null && AdColony.IsV4VCAvailable(sZone))
				{
					m_bIsPlayingAd = true;
					m_pOnAdFinished = OnAdFinished;

					AdColony.ShowV4VC(setConfirmationDialog:false, zoneId:sZone);
					return;
				}
				else if (AdColony.IsVideoAvailable(sZone))
				{
					m_bIsPlayingAd = true;
					m_pOnAdFinished = OnAdFinished;

					AdColony.ShowVideoAd(sZone);
					return;
				}
			}
			
			// Reached only when nothing could be shown for the zone. If an ad is already playing,
			// this caller gets NotAvailable while the playing ad keeps its original callback.
			m_bIsPlayingAd = false;
		}

		if( OnAdFinished != null ) 
		{
			OnAdFinished(RenrenorAdSystem.AdResult.NotAvailable);
		}
	}

	/// <summary>
	/// AdColony does not support precaching which would help load the ad behind the scenes. This only
	/// reports whether an ad is already available.
	/// </summary>
	/// <param name="pAdEvent">Ad event.</param>
	/// <param name="dOnAvailabilityResponse">D on availability response.</param>
	public void PreloadAd(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse)
	{
		// No loading is started here; the response only reflects current availability.
		if(AreAdsAvailable(pAdEvent))
		{
			if( dOnAvailabilityResponse != null ) 
			{
				dOnAvailabilityResponse(true, string.Empty);
			}
		}
		else
		{
			if( dOnAvailabilityResponse != null ) 
			{
				dOnAvailabilityResponse(false, "AdColony does not support preloads.");
			}
		}
	}

	/// <summary>
	/// Gets the priority of this ad network. Leave NULL to maximum integer constant - making it the less
	/// priority.
	/// </summary>
	/// <value>The priority.</value>
	public int Priority
	{
		get 
		{
			// Without a network config this reports Int32.MaxValue, which ranks this network last.
			return m_pAdNetworkConfig != null ? m_pAdNetworkConfig.Priority : Int32.MaxValue;
		}
	}

	/// <summary>
	/// Gets the network cooldown. Could not find any convincing way of cooling networks individually!
	/// </summary>
	/// <value>The network cooldown.</value>
	public float NetworkCooldown
	{
		get 
		{
			return m_pAdNetworkConfig != null ? m_pAdNetworkConfig.NetworkCooldown : 0;
		}
	}

	#endregion

	#region Functions

	/// <summary>
	/// Gets the application version. AdColony requires version in a string concatenated format - store and versio.
	/// For this project, it is google and the AdColony plugin version. I am going to use the default google
	/// attribute for now.
	/// </summary>
	/// <returns>The app version in a concatenated string.</returns>
	private string GetAppVersion()
	{
		// For an AppVersion of "1.2" this returns "version:1.2,store:google". The store part is
		// always google.
		string sVersion = m_pAdNetworkConfig.GetConfigValue(APP_VERSION);
		string sStore = "google";
		return "version:" + sVersion + ",store:" + sStore;
	}

	#endregion
}
