using UnityEngine;
using System;

using Solmevio.AdSystem;
using FyberPlugin;
using Solmevio;
using Solmevio.AdSystem.Config;

/// <summary>
/// Implementation of the Fyber SDK.
/// </summary>
public class RenrenorFyberAds : MonoBehaviour, IRenrenorAdvertisement
{
	private const string DEBUG_TITLE = "[RenrenorFyber]: ";
	private const string ZONE_ID_KEY = "FyberNetwork";
	private const string APP_ID_KEY = "AndroidAppId";
	private const string SECURITY_KEY = "AndroidSecurityToken";

    private bool m_bInitialized = false;
    private bool m_bIsPlaying = false;
	private bool m_bIsPreloading = false;

	private AdNetworkConfig m_pAdNetworkConfig = null;
	
    private Action<bool, string> m_pOnAvailabilityResponse = null;
    
	private Action<RenrenorAdSystem.AdResult> m_pOnAdFinished = null;
    private FyberPlugin.Ad m_pVideoAd = null;
    
    protected virtual void OnEnable()
    {
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdFinished += OnAdFinished;
    }

    protected virtual void OnDisable()
    {
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdFinished -= OnAdFinished;
    }

	#region FyberListener
	/// <summary>
    /// FyberListener OnAdAvailable.
    /// </summary>
	/// <param name="pAd">Ad.</param>
	private void OnAdAvailable(FyberPlugin.Ad pAd)
	{
        this.m_bIsPreloading = false;
        if(pAd != null)
		{
            m_pVideoAd = pAd;
            if (m_pOnAvailabilityResponse != null)
			{
                m_pOnAvailabilityResponse(true, string.Empty);
            }
        }
		else
		{
            if (m_pOnAvailabilityResponse != null)
			{
                m_pOnAvailabilityResponse(false, "Video was null!");
            }
        }
        m_pOnAvailabilityResponse = null;
	}
	
    /// <summary>
    /// FyberListener OnAdNotAvailable.
    /// </summary>
	/// <param name="eAdFormat">Ad format.</param>
	private void OnAdNotAvailable(AdFormat eAdFormat)
	{
        this.m_bIsPreloading = false;
        if (m_pOnAvailabilityResponse != null)
		{
            m_pOnAvailabilityResponse(false, string.Empty);
        }
        m_pOnAvailabilityResponse = null;
	}

    /// <summary>
    /// FyberListener OnAdFinished.
    /// </summary>
	/// <param name="pAdResult">Ad result.</param>
	private void OnAdFinished(AdResult pAdResult)
	{
        AdFormat adFormatSettings = m_pVideoAd.AdFormat;
		// Reset Settings
		m_pVideoAd = null;
		m_bIsPlaying = false;

		if (pAdResult != null)
        {
            if (adFormatSettings == AdFormat.REWARDED_VIDEO)
			{
                if (pAdResult.Message == "CLOSE_FINISHED")
				{
                    if (m_pOnAdFinished != null)
					{
                        m_pOnAdFinished(RenrenorAdSystem.AdResult.COMPLETE);
                        m_pOnAdFinished = null;
                    }
                    return;
                }
				
                if (pAdResult.Message == "CLOSE_ABORTED")
				{
                    if (m_pOnAdFinished != null)
					{
                        m_pOnAdFinished(RenrenorAdSystem.AdResult.ABORT);
                        m_pOnAdFinished = null;
                    }
                    return;
                }
            }
			else if (adFormatSettings == AdFormat.INTERSTITIAL)
			{
                if (m_pOnAdFinished != null)
				{
                    m_pOnAdFinished(RenrenorAdSystem.AdResult.COMPLETE);
                    m_pOnAdFinished = null;
                }
                return;
            }
        }
		
        if (m_pOnAdFinished != null)
		{
            m_pOnAdFinished(RenrenorAdSystem.AdResult.ERROR);
            m_pOnAdFinished = null;
        }
	}
	
    /// <summary>
    /// FyberListener OnRequestFail.
    /// </summary>
	/// <param name="pError">Error.</param>
	private void OnRequestFail(RequestError pError)
	{
        this.m_bIsPreloading = false;
        if (m_pOnAvailabilityResponse != null)
		{
            m_pOnAvailabilityResponse(false, pError.ToString());
        }
        m_pOnAvailabilityResponse = null;
	}
	
    /// <summary>
    /// FyberListener OnNativeExceptionReceivedFromSDK.
    /// </summary>
	/// <param name="sMessage">Message.</param>
	private void OnNativeExceptionReceivedFromSDK(string sMessage)
	{
		m_pVideoAd = null;
        m_bIsPlaying = false;
        m_bIsPreloading = false;
        sMessage = DEBUG_TITLE + sMessage;
        if (m_pOnAvailabilityResponse != null)
		{
            m_pOnAvailabilityResponse(false, sMessage);
            m_pOnAvailabilityResponse = null;
        }
        if (m_pOnAdFinished != null)
		{
            m_pOnAdFinished(RenrenorAdSystem.AdResult.ERROR);
            m_pOnAdFinished = null;
        }
	}
	#endregion
	
	#region IRenrenorAdvertisement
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
	
    public bool AreAdsAvailable(AdEvent pAdEvent)
    {
        bool bAvailable = false;
        if (this.isActiveAndEnabled && m_pVideoAd != null)
        {
            if (pAdEvent.Reward != null)
            {
                bAvailable = m_pVideoAd.AdFormat == AdFormat.REWARDED_VIDEO;
            }
            else
            {
                bAvailable = m_pVideoAd.AdFormat == AdFormat.INTERSTITIAL;
            }
        }
        return bAvailable;
    }
	
	public void InitializeAd(AdSystemConfig pConfiguration)
	{
		AdNetworkConfig tNetworkConfig;
		if(pConfiguration != null
			&& pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out tNetworkConfig))
		{
			m_pAdNetworkConfig = tNetworkConfig;
			string sAppID = m_pAdNetworkConfig.GetConfigValue(APP_ID_KEY);
			Settings settings = Fyber
				.With (sAppID)
				.WithUserId (SystemInfo.deviceUniqueIdentifier)
				.WithSecurityToken (m_pAdNetworkConfig.GetConfigValue(SECURITY_KEY))
				.Start ();
			bool bValue = false;
			#if RENRENOR_SHOULD_ENABLE_ADS_LOG
			bValue = true;
			#endif
			FyberLogger.EnableLogging (bValue);
			if(settings != null)
			{
				m_bInitialized = true;
			}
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
		return m_bInitialized && this.isActiveAndEnabled;
	}
	
	public bool IsPlayingAd()
	{
		return m_bIsPlaying;
	}

	public bool IsPreloadingAd()
	{
		return m_bIsPreloading;
	}
	
	public void PreloadAd(AdEvent pAdEvent, Action<bool, string> pOnAvailabilityResponse)
	{
        m_pOnAvailabilityResponse = pOnAvailabilityResponse;
        if (pAdEvent.Reward != null)
        {
            RewardedVideoRequester.Create().NotifyUserOnCompletion(false).Request();
        }
        else
        {
            InterstitialRequester.Create().Request();
        }
        m_bIsPreloading = true;
	}
	
	public void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> OnAdFinished)
	{
		if(m_pVideoAd != null)
		{
            if (pAdEvent.Reward != null)
            {
                if (m_pVideoAd.AdFormat == AdFormat.REWARDED_VIDEO)
				{
                    m_pOnAdFinished = OnAdFinished;
                    m_bIsPlaying = true;
                    m_pVideoAd.Start();
                    return;
                }
            }
			else
			{
                if (m_pVideoAd.AdFormat == AdFormat.INTERSTITIAL)
				{
                    m_pOnAdFinished = OnAdFinished;
                    m_bIsPlaying = true;
                    m_pVideoAd.Start();
                    return;
                }
            }
            m_pVideoAd = null;
            m_bIsPlaying = false;
        }
		
		if(OnAdFinished != null)
		{
			OnAdFinished(RenrenorAdSystem.AdResult.ERROR);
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
	#endregion
}
