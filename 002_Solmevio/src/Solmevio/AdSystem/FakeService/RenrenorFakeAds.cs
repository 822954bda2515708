using System.Collections;
using Solmevio.AdSystem.Config;
using UnityEngine;

namespace Solmevio.AdSystem.FakeService
{
    /// <summary>
    /// A disposable ad/banner system that just mocks the ad response. Useful for development.
    /// </summary>
    public class RenrenorFakeAds : MonoBehaviour, IRenrenorAdvertisement, IRenrenorBanner
    {
        #region Ads variables

        /// <summary>
        /// Placeholder ad and banner provider that draws IMGUI screens in place of a real network.
        /// </summary>
        [Tooltip("Cooldown, in seconds, for the RenrenorFakeAds network.")]
        [SerializeField]
        private float m_fCooldown;

        [Tooltip("Duration for the fake ads.")]
        [SerializeField]
        [Header("Ads")]
        private float m_fAdDuration = 5f;

        [Tooltip("Percentage of availability of fake ads. 0 == 0%, 1 == 100%")]
        [SerializeField] 
        [Range(0, 1)]
        private float m_fAdAvailability = 1;

        [SerializeField]
        [Tooltip("Time in seconds to preload an ad")]
        private float m_fPreloadAdTime = 2.5f;
        #endregion

        /// <summary>
        /// The m_f current ad time.
        /// </summary>
        private float m_fCurrentAdTime;        

        /// <summary>
        /// The ad display.
        /// </summary>
        private RenrenorFakeAdsUI m_pAdDisplay;

        /// <summary>
        /// Flag to tell us when ads have been initialized
        /// </summary>
        private bool m_bIsAdInitialized;

        /// <summary>
        /// Flag to let us now if an ad is currently playing.
        /// </summary>
        private bool m_bIsPlayingAd;

        /// <summary>
        /// Flag to let us know if Ads are available
        /// </summary>
        private bool m_bIsAdAvailable;

        /// <summary>
        /// Flag to let know that we are preloading ads.
        /// </summary>
        private bool m_bIsPreloadingAd;

        /// <summary>
        /// Flag used to know when to force closing the ad
        /// </summary>
        private bool m_bShouldForceFinishAd;

        /// <summary>
        /// Occurs when Ad Finished.
        /// </summary>
        private System.Action<RenrenorAdSystem.AdResult> m_dOnAdFinished;

        /// <summary>
        /// The m_f time scale cache.
        /// </summary>
        private float m_fTimeScaleCache;

        #region banner variables

        [SerializeField]
        [Range(0, 1)]
        [Tooltip("Percentage of availability of fake banners. 0 == 0%, 1 == 100%")]
        [Header("Banner")]
        private float m_fBannerAvailability = 1f;

        [SerializeField]
        [Tooltip("Time in seconds to preload an ad")]
        private float m_fPreloadBannerTime = 2.5f;
        #endregion
       
        /// <summary>
        /// Flag the let us know is the banner have be initialized
        /// </summary>
        private bool m_bIsBannerInitialized;        

        /// <summary>
        /// Flag to let us know if a banner is playing or not
        /// </summary>
        private bool m_bIsPlayingBanner;

        /// <summary>
        /// Flag the let us know where a banner is ready to be shown
        /// </summary>
        private bool m_bIsBannerAvailable;

        /// <summary>
        /// Flag to let us know where a banner is preloading something
        /// </summary>
        private bool m_bIsPreloadingBanner;

        /// <summary>
        /// The m_f current banner time.
        /// </summary>
        private float m_fCurrentBannerTime = 0;

        /// <summary>
        /// The m_f m_banner display
        /// </summary>
        private RenrenorFakeBannersUI m_pBannerDisplay;

        public int Priority
        {
            get
            {
                // Fixed priority, not read from configuration.
                return 99;
            }
        }

        /// <summary>
        /// Returns the cooldown for the Network Configuration.
        /// </summary>
        /// <value>The network cooldown.</value>
        public float NetworkCooldown 
        {
            get 
            {
                return this.m_fCooldown;
            }
        }            

        /// <summary>
        /// Shows an ad.
        /// </summary>
        /// <param name="pAdEvent">The Ad Event used to show the ad.</param>
        /// <param name="dOnAdFinished">The function to be called when the ad finishes playing.</param>
        public void ShowAd(AdEvent pAdEvent, System.Action<RenrenorAdSystem.AdResult> dOnAdFinished)
        {
            // Caches the current time scale before pausing, so the previous value can be restored
            // when the ad ends. While timeScale is 0, scaled timers such as WaitForSeconds don't
            // advance.
            m_fTimeScaleCache = Time.timeScale;
            Time.timeScale = 0;
            m_dOnAdFinished = dOnAdFinished;

            m_pAdDisplay.AdText = "Showing Ad from Event: [" + pAdEvent.EventName + "]";
            m_pAdDisplay.Show();

            // Starts the countdown at the configured duration, in seconds.
            m_fCurrentAdTime = this.m_fAdDuration;
            m_bIsPlayingAd = true;
            // Each preloaded ad can be shown only once. A new preload is needed before it counts
            // as available again.
            m_bIsAdAvailable = false;
        }

        /// <summary>
        /// Forces an ad to close.
        /// This is mostly used for development purposes.
        /// </summary>
        public void ForceCloseAd()
        {
            if (m_bIsAdInitialized && m_bIsPlayingAd)
            {
                // Only sets a flag; the ad is not closed here.
                m_bShouldForceFinishAd = true;
            }
        }

        /// <summary>
        /// Returns whether interstitial ad is currently available from an ad provider
        /// </summary>
        public bool AreAdsAvailable(AdEvent pAdEvent)
        {
            return false;
        }

        /// <summary>
        /// Initializes the ads in only one particular instance.
        /// </summary>
        public void InitializeAd(AdSystemConfig pConfiguration)
        {
            m_bIsAdInitialized = false;
        }

        /// <summary>
        /// Checks to see if this fake ad provider was initialized.
        /// </summary>
        /// <returns><c>true</c>, if it was initialized, <c>false</c> otherwise.</returns>
        public bool IsAdInitialized()
        {
            return m_bIsAdInitialized && isActiveAndEnabled;
        }

        /// <summary>
        /// Checks to see if an ad is playing.
        /// </summary>
        /// <returns><c>true</c>, if an ad is playing, <c>false</c> otherwise.</returns>
        public bool IsPlayingAd ()
        {
            return this.m_bIsPlayingAd;
        }

        /// <summary>
        /// Checks if the Ad system is preloading ads
        /// </summary>
        public bool IsPreloadingAd()
        {
            return this.m_bIsPreloadingAd;
        }

        /// <summary>
        /// Checks to see if there is an ad available to be shown
        /// </summary>
        public void PreloadAd(AdEvent pAdEvent, System.Action<bool, string> dOnAvailabilityResponse)
        {
            // Coroutines can't start on an inactive object, so in that case the callback is
            // answered false at once.
            if (isActiveAndEnabled)
            {
                StartCoroutine(PreloadAdCoroutine(pAdEvent, dOnAvailabilityResponse));
            }
            else
            {
                if (dOnAvailabilityResponse != null)
                {
                    dOnAvailabilityResponse(false, "Not available");
                }
            }
        }

        /// <summary>
        /// Puts <see cref="RenrenorFakeAds"/> in a yield coroutine.
        /// 
        /// Verifies if ads are available in <see cref="RenrenorFakeAds.AreAdsAvailable"/>, 
        /// then calls <c>dOnAvailabilityResponse</c> function once the verification is done.
        /// </summary>
        /// <returns>The ad coroutine.</returns>
        /// <param name="dOnAvailabilityResponse">The availability response.</param>
        private IEnumerator PreloadAdCoroutine(AdEvent pAdEvent, System.Action<bool, string> dOnAvailabilityResponse)
        {
            m_bIsPreloadingAd = true;
            // WaitForSeconds uses scaled time, so this wait doesn't end while timeScale is 0.
            yield return new WaitForSeconds(m_fPreloadAdTime);
            m_bIsPreloadingAd = false;
            // A roll against the availability fraction. With 0, ads are never available. With 0.5,
            // about half of preloads succeed.
            m_bIsAdAvailable = Random.Range(0f, 1f) < m_fAdAvailability;
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(m_bIsAdAvailable, m_bIsAdAvailable ? string.Empty : "Not Available!");
            }
        }

        /// <summary>
        /// Initializes the banner.
        /// </summary>
        public void InitializeBanner(AdSystemConfig pConfiguration)
        {
            m_bIsBannerInitialized = false;      
        }

        /// <summary>
        /// Checks if the banner has been initialized
        /// </summary>
        public bool IsBannerInitialized()
        {
            return m_bIsBannerInitialized && isActiveAndEnabled;
        }

        public bool IsPlayingBanner()
        {
            return m_bIsPlayingBanner;
        }

        /// <summary>
        /// Checks if the Banner System is preloading a banner
        /// </summary>
        public bool IsPreloadingBanner()
        {
            return m_bIsPreloadingBanner;
        }

        /// <summary>
        /// Returns whether banner ad is currently available from an ad provider
        /// </summary>
        public bool AreBannersAvailable(AdEvent pAdEvent)
        {
            // A preload time of zero counts as available without a preload having run.
            return !IsPlayingBanner() && IsBannerInitialized()
                && (m_bIsBannerAvailable || m_fPreloadBannerTime == 0);
        }

        /// <summary>
        /// Preloads a banner asynchronously
        /// </summary>
        public void PreloadBanner(AdEvent pAdEvent, System.Action<bool, string> dOnAvailabilityResponse)
        {

            if (this.isActiveAndEnabled)
            {
                StartCoroutine(PreloadBannerCoroutine(pAdEvent, dOnAvailabilityResponse));
            }
            else
            {
                if (dOnAvailabilityResponse != null)                
                {
                    dOnAvailabilityResponse(false, "Not available!");
                }
            }
        }

        /// <summary>
        /// Coroutine used to Preload a banner asynchronously
        /// </summary>
        private IEnumerator PreloadBannerCoroutine(AdEvent pAdEvent, System.Action<bool, string> dOnAvailabilityResponse)
        {
            m_bIsPreloadingBanner = true;
            yield return new WaitForSeconds(m_fPreloadBannerTime);
            m_bIsPreloadingBanner = false;
            // The same availability roll as ads, using the banner fraction.
            m_bIsBannerAvailable = Random.Range(0f, 1f) < m_fBannerAvailability;
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(m_bIsBannerAvailable, m_bIsBannerAvailable ? string.Empty : "Not Available!");
            }
        }

        /// <summary>
        /// Shows a banner ad.
        /// </summary>
        public void ShowBanner(AdEvent pAdEvent, System.Action<bool> dOnBannerShown)
        {
            m_pBannerDisplay.BannerText = "Showing Banner from Event: [" + pAdEvent.EventName + "]";
            m_pBannerDisplay.AdPlacement = pAdEvent.AdPlacement;
            m_pBannerDisplay.Show();
            m_bIsPlayingBanner = true;
            // Showing uses up the preloaded banner, the same as for ads. The callback always
            // reports success.
            m_bIsBannerAvailable = false;
            if (dOnBannerShown != null)
            {
                dOnBannerShown(true);
            }
        }

        /// <summary>
        /// Hides the banner.
        /// </summary>
        public void HideBanner()
        {
            m_pBannerDisplay.Stop();
            m_bIsPlayingBanner = false;
        }

        protected void OnEnable()
        {
            gameObject.SetActive(false);
        }
    }
}
