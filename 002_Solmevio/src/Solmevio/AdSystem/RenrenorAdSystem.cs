/*
 * Routes full-screen ad and banner requests for named events to a priority-ordered set of ad
 * network components under this object. Each result is reported to both the caller's callback and
 * the handler registered for the event. Initialize stores the configuration and calls
 * UpdateExistingServices, which collects, initializes and sorts the IRenrenorAdvertisement and
 * IRenrenorBanner children and initializes the scene's RenrenorAdHandler. Show and preload
 * requests first pass CanShowEvent (configuration lookup, handler filters, chance and event
 * limits), then walk the services in priority order, skipping blacklisted, uninitialized or
 * cooling-down ones. When a show finishes, the service's type name is stamped in
 * m_dNetworkCooldowns, which later gates that service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solmevio.AdSystem.Config;
using Solmevio.Utils;
using UnityEngine;


namespace Solmevio.AdSystem {
    public class RenrenorAdSystem: MonoBehaviour {
        /// <summary>
        /// The aliases share the four base values, so COMPLETE, SUCCESS and Finished compare equal
        /// to FINISHED and a switch can list only one name per value.
        /// </summary>
        public enum AdResult { FINISHED, ABORTED, UNAVAILABLE, ERROR, COMPLETE = FINISHED, Finished = FINISHED, SUCCESS = FINISHED, Success = FINISHED, ABORT = ABORTED, NOT_AVAILABLE = UNAVAILABLE, NotAvailable = UNAVAILABLE, Failed = ERROR };

        protected List<IRenrenorAdvertisement> m_lAdSystems;
        protected List<IRenrenorBanner> m_lBannerSystems;
        protected AdSystemConfig m_pConfiguration;
        /// <summary>
        /// Maps a service type name to DateTime.UtcNow.Ticks of its last finished show; ad and
        /// banner services share it, so a type implementing both interfaces cools down for both
        /// kinds.
        /// </summary>
        protected Dictionary<string, long> m_dNetworkCooldowns;
        /// <summary>
        /// CanShowEvent and ShowRewardAd dereference this without a check, so they need
        /// UpdateExistingServices to have found a handler in the scene.
        /// </summary>
        protected RenrenorAdHandler m_pCallbackHandler;

        private static string DEBUG_TITLE = "[RenrenorAdSystem]: ";

        public bool IsInitialized { get; set; }
        /// <summary>
        /// Falls back to 30 when no configuration is stored, e.g. before Initialize.
        /// </summary>
        public float AdConversionRate => 
            (m_pConfiguration != null) ? m_pConfiguration.AdConversionRate : 30f;
        
        
        /// <summary>
        /// Runs once: later calls return without effect, and a null configuration leaves
        /// IsInitialized false. The lists must exist before UpdateExistingServices, which clears
        /// and fills them.
        /// </summary>
        public void Initialize (AdSystemConfig pConfiguration) {
            if (IsInitialized)
                return;

            if (pConfiguration == null)
                return;

            m_lAdSystems = new List<IRenrenorAdvertisement> ();
            m_lBannerSystems = new List<IRenrenorBanner> ();
            m_dNetworkCooldowns = new Dictionary<string, long> ();
            this.m_pConfiguration = pConfiguration;
            this.UpdateExistingServices (true);
            this.IsInitialized = true;
        }

        /// <summary>
        /// Reinitializes the services for non-realtime advertisements changes 
        /// </summary>
        public void ReinitializeImplementations () {
            // Does nothing before Initialize; afterwards the current services keep their list
            // position and are only initialized again with the stored configuration.
            if (!IsInitialized)
                return;

            if (m_lAdSystems != null)
                foreach (IRenrenorAdvertisement pSystem in m_lAdSystems) {
                    pSystem.InitializeAd (m_pConfiguration);
                }
            if (m_lBannerSystems != null)
                foreach (IRenrenorBanner pSystem in m_lBannerSystems) {
                    pSystem.InitializeBanner (m_pConfiguration);
                }
        }

        /// <summary>
        /// Ascending by Priority: a service with Priority 1 sorts before one with 5, so lower
        /// values are tried first by the show and preload loops.
        /// </summary>
        protected int IRenrenorAdvertisementComparer (IRenrenorAdvertisement pFirst, IRenrenorAdvertisement pSecond) {
            return pFirst.Priority - pSecond.Priority;
        }

        protected int IRenrenorBannerComparer (IRenrenorBanner pFirst, IRenrenorBanner pSecond) {
            return pFirst.Priority - pSecond.Priority;
        }

        /// <summary>
        /// With bShouldReplace the lists and handler are reset; without it, listed services are
        /// kept, only newly found ones are added and initialized, and the whole list is sorted
        /// again.
        /// </summary>
        public void UpdateExistingServices (bool bShouldReplace) {
            if (bShouldReplace) {
                m_lAdSystems.Clear ();
                m_lBannerSystems.Clear ();
                m_pCallbackHandler = null;
            }

            // GetComponentsInChildren searches this GameObject and its active children;
            // ConvertToArray copies the Component results into an interface-typed array.
            IRenrenorAdvertisement[] lAdAdvertisements = ConvertToArray<IRenrenorAdvertisement> (GetComponentsInChildren (typeof (IRenrenorAdvertisement)));
            if (lAdAdvertisements != null) {
                foreach (IRenrenorAdvertisement pAdvertisement in lAdAdvertisements) {
                    // Skips a component already registered, so a repeat call without replacement
                    // does not initialize it twice.
                    if (m_lAdSystems.Contains (pAdvertisement))
                        continue;
                    m_lAdSystems.Add (pAdvertisement);
                    pAdvertisement.InitializeAd (m_pConfiguration);
                }
                m_lAdSystems.Sort (new Comparison<IRenrenorAdvertisement> (IRenrenorAdvertisementComparer));
            }

            IRenrenorBanner[] lBannerAdvertisements = ConvertToArray<IRenrenorBanner> (GetComponentsInChildren (typeof (IRenrenorBanner)));
            if (lBannerAdvertisements != null) {
                foreach (IRenrenorBanner pAdvertisement in lBannerAdvertisements) {
                    if (m_lBannerSystems.Contains (pAdvertisement))
                        continue;
                    m_lBannerSystems.Add (pAdvertisement);
                    pAdvertisement.InitializeBanner (m_pConfiguration);
                }
                m_lBannerSystems.Sort (new Comparison<IRenrenorBanner> (IRenrenorBannerComparer));
            }

            // The handler is looked up scene-wide, not under this object; its Initialize rebuilds
            // its callback tables, and when none is found the field stays null.
            m_pCallbackHandler = GameObject.FindObjectOfType<RenrenorAdHandler> ();
            if (m_pCallbackHandler != null) {
                m_pCallbackHandler.Initialize ();
            }
        }

        /// <summary>
        /// Only the event's configured blacklist, initialization and the service's own availability
        /// are checked; cooldowns, filters and caller blacklists are not, so true does not
        /// guarantee ShowAd succeeds. An event missing from the configuration gives false.
        /// </summary>
        public bool AreAdsAvailable (string sAdEventName = "Interstitial") {
            if (!ValidateRenrenorAdSystem ())
                return false;
            AdEvent pEvent;
            if (m_lAdSystems != null && m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                for (int nAdIndex = 0; nAdIndex < m_lAdSystems.Count; nAdIndex++) {
                    IRenrenorAdvertisement pAdvertisement = m_lAdSystems[nAdIndex];
                    string sAdService = pAdvertisement.GetType ().Name;
                    // Blacklists match the runtime type name, e.g. a component of class
                    // SomeNetworkAds is blacklisted by the entry "SomeNetworkAds".
                    if (pEvent.IsServiceBlacklisted (sAdService))
                        continue;

                    if (pAdvertisement.IsAdInitialized () && pAdvertisement.AreAdsAvailable (pEvent)) 
                        return true;
                }
                
            }
            return false;
        }

        public bool AreBannersAvailable (string sAdEventName = "Banner") {
            if (!ValidateRenrenorAdSystem ())
                return false;
            AdEvent pEvent;
            if (m_lBannerSystems != null && m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                for (int nBannerIndex = 0; nBannerIndex < m_lBannerSystems.Count; nBannerIndex++) {
                    IRenrenorBanner pBanner = m_lBannerSystems[nBannerIndex];
                    if (pEvent.IsServiceBlacklisted (pBanner.GetType ().Name))
                        continue;
                    
                    if (pBanner.IsBannerInitialized () && pBanner.AreBannersAvailable (pEvent))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filters run first in registration order, and the first one returning false ends the
        /// check; then come the random roll and the event's own startup-cooldown, cooldown and
        /// request-limit checks.
        /// </summary>
        public bool CanShowEvent (string sAdEventName, float fChanceOfShowing = 1.0f) {
            if (!ValidateRenrenorAdSystem ())
                return false;

            AdEvent pEvent;
            if (!m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent))
                return false;

            List<Func<AdEvent, bool>> lFilterFuncs = m_pCallbackHandler.GetFilterFunction(sAdEventName);

            for (int nFuncIndex = 0; nFuncIndex < lFilterFuncs.Count; nFuncIndex++) {
                if (!lFilterFuncs[nFuncIndex] (pEvent))
                    return false;
            }

            // Float Random.Range can return both ends and the test is <=, so a chance of 1.0
            // always passes; with 0.25 a roll of 0.2 passes and 0.6 fails, about one call in four
            // overall.
            float fRandom = UnityEngine.Random.Range (0.0f, 1.0f);
            bool bChance = fRandom <= fChanceOfShowing;
            return bChance && !pEvent.IsInStartupAdCooldown () && !pEvent.IsInAdCooldown() && !pEvent.ExceededAdRequestLimit();
        }

        /// <summary>
        /// Adds a player-tag rule on top of the full-chance check: an event with no PlayerTags
        /// accepts everyone, otherwise at least one of lPlayerTags must appear in the event's list,
        /// e.g. event tags {"vip"} and player tags {"new","vip"} pass.
        /// </summary>
        public bool CanShowEvent (string sAdEventName, string[] lPlayerTags) {
            if (CanShowEvent(sAdEventName, 1.0f)) {
                // The indexer cannot miss here because CanShowEvent returns true only after
                // TryGetValue found this key.
                AdEvent pEvent = m_pConfiguration.AdEvents[sAdEventName];

                if (pEvent.PlayerTags.Length > 0) {
                    return lPlayerTags.Any(s => pEvent.PlayerTags.Contains(s));
                }
                else 
                {
                    return true;
                }                
            }

            return false;
        }

        /// <summary>
        /// Every refusal reports UNAVAILABLE with a null service name to the registered
        /// non-rewarded handler and then OnAdFinished; only the missing-handler case returns false
        /// without callbacks.
        /// </summary>
        public bool ShowAd (string sAdEventName = "Interstitial", Action<string, AdResult> OnAdFinished = null, List<string> lServiceBlacklist = null) {
            AdEvent pEvent;

            if (m_pCallbackHandler == null) {
                return false;
            }

            Action<string, AdResult> pCallback = m_pCallbackHandler.GetNonRewardHandler(sAdEventName);
            if (!CanShowEvent (sAdEventName, 1.0f)) {
                if (pCallback != null) {
                    pCallback (null, AdResult.UNAVAILABLE);
                }
                if (OnAdFinished != null) {
                    OnAdFinished (null, AdResult.UNAVAILABLE);
                }
                return false;
            }

            // Only one full-screen ad plays at a time across all services.
            if (IsPlayingAd ()) {
                if (pCallback != null) {
                    pCallback (null, AdResult.UNAVAILABLE);
                }
                if (OnAdFinished != null) {
                    OnAdFinished (null, AdResult.UNAVAILABLE);
                }
                return false;
            }

            // CanShowEvent already confirmed this key; the lookup is repeated to obtain pEvent for
            // the loop below.
            if (!m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                if (pCallback != null) {
                    pCallback (null, AdResult.UNAVAILABLE);
                }
                if (OnAdFinished != null) {
                    OnAdFinished (null, AdResult.UNAVAILABLE);
                }
                return false;
            }

            // Filters are evaluated again here, so each filter runs twice per show attempt; null
            // entries are skipped in this pass.
            List<Func<AdEvent, bool>> lFilterFuncs = m_pCallbackHandler.GetFilterFunction(sAdEventName);
            for (int nFuncIndex = 0; nFuncIndex < lFilterFuncs.Count; nFuncIndex++) {
                Func<AdEvent, bool> dFunc = lFilterFuncs[nFuncIndex];
                if (dFunc != null && !dFunc.Invoke (m_pConfiguration.AdEvents[sAdEventName])) {
                    if (pCallback != null) {
                        pCallback (null, AdResult.UNAVAILABLE);
                    }
                    if (OnAdFinished != null) {
                        OnAdFinished (null, AdResult.UNAVAILABLE);
                    }
                    return false;
                }
            }


            // Uses the first service in ascending Priority order that is initialized, not
            // blacklisted by the event or the caller, out of cooldown and ready for the event.
            for (int nAdIndex = 0; nAdIndex < m_lAdSystems.Count; nAdIndex++) {
                IRenrenorAdvertisement pAdvertisement = m_lAdSystems[nAdIndex];
                if (!pAdvertisement.IsAdInitialized ())
                    continue;
                string sAdService = pAdvertisement.GetType ().Name;
                if (pEvent.IsServiceBlacklisted (sAdService) || (lServiceBlacklist != null && lServiceBlacklist.Contains (sAdService)) || IsNetworkInCooldown (pAdvertisement)) {
                    continue;
                }
                if (pAdvertisement.AreAdsAvailable (pEvent)) {
                    // Game audio is muted while the ad plays; the saved volume is restored only in
                    // the completion callback, after both callbacks ran.
                    float fVolumeCache = AudioListener.volume;
                    AudioListener.volume = 0f;                    
                    pAdvertisement.ShowAd (pEvent, (AdResult eAdResult) => {
                        // An UNAVAILABLE result leaves the event's displayed time unchanged, but
                        // the service's cooldown stamp is refreshed for every result.
                        if (eAdResult != AdResult.UNAVAILABLE)
                            pEvent.UpdateAdsDisplayedTime ();
                        if (!m_dNetworkCooldowns.ContainsKey (sAdService))
                            m_dNetworkCooldowns.Add (sAdService, DateTime.UtcNow.Ticks);
                        else
                            m_dNetworkCooldowns[sAdService] = DateTime.UtcNow.Ticks;
                        if (pCallback != null)
                            pCallback (sAdService,
                                eAdResult);
                        if (OnAdFinished != null)
                            OnAdFinished (sAdService,
                                eAdResult);

                        AudioListener.volume = fVolumeCache; 
                    });
                    // True means an ad was started, not that it finished; the outcome arrives
                    // through the callbacks.
                    return true;
                }
            }
            // Reached when no service qualifies, including when the service list is empty.
            if (pCallback != null) {
                pCallback (null, AdResult.UNAVAILABLE);
            }
            if (OnAdFinished != null) {
                OnAdFinished (null, AdResult.UNAVAILABLE);
            }
            return false;
        }


        /// <summary>
        /// The rewarded callbacks are wrapped into a non-rewarded one for ShowAd, which also calls
        /// the non-rewarded handler registered for the same event name, so both registered kinds
        /// fire for one rewarded show.
        /// </summary>
        public bool ShowRewardAd (string sAdEventName, Action<string, AdResult, RewardInfo> OnRewardAdFinished = null, List<string> lServiceBlacklist = null) {
            RewardInfo pRewardInfo;
            Action<string, AdResult, RewardInfo> pCallback = m_pCallbackHandler.GetRewardHandler(sAdEventName);
            // An unknown event, or one without a Reward in the configuration, is refused before
            // ShowAd and reports a null RewardInfo.
            if (IsEventRewardable (sAdEventName, out pRewardInfo)) {
                return ShowAd (sAdEventName, (string sServiceUsed, AdResult eAdResult) => {
                        if (pCallback != null)
                            pCallback (sServiceUsed, eAdResult, pRewardInfo);
                        if (OnRewardAdFinished != null)
                            OnRewardAdFinished (sServiceUsed, eAdResult, pRewardInfo);
                    },
                    lServiceBlacklist);
            } else {
                if (pCallback != null)
                    pCallback (null, AdResult.UNAVAILABLE, null);
                if (OnRewardAdFinished != null)
                    OnRewardAdFinished (null, AdResult.UNAVAILABLE, null);
                return false;
            }
        }

        /// <summary>
        /// A caller callback replaces the registered preload handler instead of being added to it;
        /// answers are (true, empty) when a service already has an ad ready and (false,
        /// "Unavailable") when the event cannot be shown.
        /// </summary>
        public void PreloadAd (string sAdEventName = "Interstitial", Action<bool, string> OnAdAvailabilityResponse = null, List<string> lBlacklist = null) {
            AdEvent pEvent;

            if (m_pCallbackHandler == null) {
                return;
            }

            Action<bool, string> pCallback = OnAdAvailabilityResponse == null ? m_pCallbackHandler.GetPreloadHandler(sAdEventName) : OnAdAvailabilityResponse;

            if (!CanShowEvent (sAdEventName, 1.0f)) {
                if (pCallback != null) {
                    pCallback (false, "Unavailable");
                }
                return;
            }

            if (!m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                if (pCallback != null) {
                    pCallback (false, "Unavailable");
                }
                return;
            }

            // Services busy preloading or playing are skipped with blacklisted, cooling-down and
            // uninitialized ones. Each eligible service that already has an ad reports true, so
            // the callback can fire more than once, while the loop stops at the first service it
            // asks to preload.
            for (int nAdIndex = 0; nAdIndex < m_lAdSystems.Count; nAdIndex++) {
                IRenrenorAdvertisement pAdvertisement = m_lAdSystems[nAdIndex];
                string sAdService = pAdvertisement.GetType ().Name;
                if (pEvent.IsServiceBlacklisted (sAdService) || (lBlacklist != null && lBlacklist.Contains (sAdService)) ||
                    IsNetworkInCooldown (pAdvertisement) || !pAdvertisement.IsAdInitialized () || pAdvertisement.IsPreloadingAd () || pAdvertisement.IsPlayingAd ())
                    continue;
                if (!pAdvertisement.AreAdsAvailable (pEvent)) {
                    // A service throwing NotSupportedException from PreloadAd is passed over and
                    // the next one is tried.
                    try {
                        pAdvertisement.PreloadAd (pEvent, (available, error) => {
                            // On an error the failing service is blacklisted and PreloadAd runs
                            // again, so the next service in priority order gets the request; when
                            // the caller passed a list, that same list is extended.
                            if (!string.IsNullOrEmpty (error)) {
                                List<string> lBlackList = lBlacklist != null ? lBlacklist : new List<string> ();
                                lBlackList.Add (sAdService);
                                PreloadAd (pEvent.EventName, pCallback, lBlackList);
                            }
                        });
                        break;
                    } catch (NotSupportedException) {}
                } else {
                    if (pCallback != null)
                        pCallback (true, String.Empty);
                }
            }
        }

        /// <summary>
        /// Unlike PreloadAd, there is no caller blacklist and no stop after the first preload:
        /// every eligible banner service without a ready banner is asked to preload and each answer
        /// is forwarded, so the callback may run several times.
        /// </summary>
        public void PreloadBanner (string sAdEventName = "Banner", Action<bool, string> dOnBannerAvailability = null) {
            if (m_pCallbackHandler == null) {
                return;
            }

            Action<bool, string> pCallback = dOnBannerAvailability == null ? m_pCallbackHandler.GetPreloadHandler(sAdEventName) : dOnBannerAvailability;

            if (!CanShowEvent (sAdEventName, 1.0f)) {
                if (pCallback != null) {
                    pCallback (false, "Unavailable");
                }
                return;
            }
            AdEvent pEvent;
            if (!m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                if (pCallback != null) {
                    pCallback (false, "Unavailable");
                }
                return;
            }

            for (int nBannerIndex = 0; nBannerIndex < m_lBannerSystems.Count; nBannerIndex++) {
                IRenrenorBanner pBanner = m_lBannerSystems[nBannerIndex];
                string sBannerService = pBanner.GetType ().Name;
                if (pEvent.IsServiceBlacklisted (sBannerService) ||
                    !pBanner.IsBannerInitialized () || pBanner.IsPreloadingBanner () || pBanner.IsPlayingBanner () ||
                    IsNetworkInCooldown (pBanner))
                    continue;
                if (!pBanner.AreBannersAvailable (pEvent)) {
                    try {
                        pBanner.PreloadBanner (pEvent, (available, error) => {
                            if (!string.IsNullOrEmpty (error)) {
                                // Errors are logged with the service name, then the result is
                                // forwarded unchanged.
                                Debug.Log (DEBUG_TITLE + "The service [" + sBannerService + "] had error [" + error + "]");
                            }

                            if (pCallback != null)
                                pCallback (available, error);
                        });
                    } catch (NotSupportedException) {}
                } else {
                    if (pCallback != null)
                        pCallback (true, String.Empty);
                }
            }
        }

        /// <summary>
        /// A caller callback replaces the registered banner handler; refusals report (null, false).
        /// </summary>
        public bool ShowBanner (string sAdEventName = "Banner", Action<string, bool> dOnBannerShown = null, List<string> lServiceBlacklist = null) {
            AdEvent pEvent;

            if (dOnBannerShown == null && m_pCallbackHandler == null) {
                return false;
            }

            Action<string, bool> pCallback = dOnBannerShown == null ? m_pCallbackHandler.GetBannerHandler(sAdEventName) : dOnBannerShown;

            // Refused while a full-screen ad plays or any banner service already shows a banner.
            if (!CanShowEvent (sAdEventName, 1.0f) || IsPlayingAd () || IsShowingBanner ()) {
                if (pCallback != null) {
                    pCallback (null, false);
                }
                return false;
            }

            if (!m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                if (pCallback != null) {
                    pCallback (null, false);
                }
                return false;
            }

            List<Func<AdEvent, bool>> lFilterFuncs = m_pCallbackHandler.GetFilterFunction(sAdEventName);
            for (int nFuncIndex = 0; nFuncIndex < lFilterFuncs.Count; nFuncIndex++) {
                Func<AdEvent, bool> dFunc = lFilterFuncs[nFuncIndex];
                if (dFunc != null && !dFunc.Invoke (m_pConfiguration.AdEvents[sAdEventName])) {
                    if (pCallback != null) {
                        pCallback (null, false);
                    }
                    return false;
                }
            }

            for (int nBannerIndex = 0; nBannerIndex < m_lBannerSystems.Count; nBannerIndex++) {
                IRenrenorBanner pBanner = m_lBannerSystems[nBannerIndex];
                if (!pBanner.IsBannerInitialized ())
                    continue;
                string sBannerService = pBanner.GetType ().Name;
                if (pEvent.IsServiceBlacklisted (sBannerService) || (lServiceBlacklist != null && lServiceBlacklist.Contains (sBannerService)) || IsNetworkInCooldown (pBanner)) {
                    continue;
                }
                if (pBanner.AreBannersAvailable (pEvent)) {
                    // Banners leave audio alone; bShown true updates the event's displayed time,
                    // and the cooldown stamp is set either way.
                    pBanner.ShowBanner (pEvent, (bShown) => {
                        if(bShown)
                            pEvent.UpdateAdsDisplayedTime();
                        if (!m_dNetworkCooldowns.ContainsKey (sBannerService))
                            m_dNetworkCooldowns.Add (sBannerService, DateTime.UtcNow.Ticks);
                        else
                            m_dNetworkCooldowns[sBannerService] = DateTime.UtcNow.Ticks;
                        if (pCallback != null)
                            pCallback (sBannerService,
                                bShown);
                    });
                    return true;
                }
            }
            if (pCallback != null) {
                pCallback (null, false);
            }
            return false;
        }

        /// <summary>
        /// Hides only the first banner service reporting a visible banner and returns true; false
        /// when none is visible or validation fails.
        /// </summary>
        public bool HideBanner () {
            if (!ValidateRenrenorAdSystem ())
                return false;
            if (m_lBannerSystems != null) {
                for (int nBannerIndex = 0; nBannerIndex < m_lBannerSystems.Count; nBannerIndex++) {
                    IRenrenorBanner pBanner = m_lBannerSystems[nBannerIndex];
                    if (pBanner.IsPlayingBanner ()) {
                        pBanner.HideBanner ();
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsShowingBanner () {
            if (!ValidateRenrenorAdSystem ())
                return false;
            if (m_lBannerSystems != null) {
                for (int nBannerIndex = 0; nBannerIndex < m_lBannerSystems.Count; nBannerIndex++) {
                    IRenrenorBanner pBanner = m_lBannerSystems[nBannerIndex];
                    if (pBanner.IsPlayingBanner ()) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies via IList.CopyTo into a new T[] of the same length; an element that is not a T
        /// makes the copy throw.
        /// </summary>
        protected static T[] ConvertToArray<T> (System.Collections.IList list) {
            T[] arr = new T[list.Count];
            list.CopyTo (arr, 0);
            return arr;
        }


        /// <summary>
        /// Null when validation fails or the event is not configured.
        /// </summary>
        public string GetSegmentsFromEvent (string sAdEventName) {
            if (ValidateRenrenorAdSystem ()) {
                AdEvent pEvent;
                if (m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pEvent)) {
                    return pEvent.Segments;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only IsInitialized, not the service lists; pRewardInfo is always assigned, and it
        /// is null when the event is unknown or has no Reward.
        /// </summary>
        public bool IsEventRewardable (string sAdEventName, out RewardInfo pRewardInfo) {
            pRewardInfo = null;
            AdEvent pAdEvent;
            if (IsInitialized && m_pConfiguration.AdEvents.TryGetValue (sAdEventName, out pAdEvent)) {
                pRewardInfo = pAdEvent.Reward;
            }
            return pRewardInfo != null;
        }

        /// <summary>
        /// Passes when initialized with at least one ad service or at least one banner service, so
        /// a banner-only setup also passes for the ad paths, whose loops then find nothing.
        /// </summary>
        public bool ValidateRenrenorAdSystem () {
            if (!IsInitialized)
                return false;
            if (m_lAdSystems == null || m_lAdSystems.Count == 0) {
                if (m_lBannerSystems == null || m_lBannerSystems.Count == 0) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Null entries are skipped; only full-screen ad services are checked, not banners.
        /// </summary>
        public bool IsPlayingAd () {
            if (ValidateRenrenorAdSystem ()) {
                for (int nIndex = 0; nIndex < m_lAdSystems.Count; nIndex++) {
                    if (m_lAdSystems[nIndex] != null && m_lAdSystems[nIndex].IsPlayingAd ())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A service never shown has no stamp and is not in cooldown. Keys are type names, so two
        /// components of one class share a cooldown.
        /// </summary>
        public bool IsNetworkInCooldown (IRenrenorAdvertisement pNetwork) {
            if (!m_dNetworkCooldowns.ContainsKey (pNetwork.GetType ().Name))
                return false;

            long nLastTick = m_dNetworkCooldowns[pNetwork.GetType ().Name];
            long nCurrentTick = DateTime.UtcNow.Ticks;

            // NetworkCooldown is multiplied by 60 before the seconds-to-ticks conversion: 0.5
            // gives 30 seconds' worth of ticks, so a service stamped 20 seconds ago is still
            // cooling down and one stamped 40 seconds ago is not.
            long nCooldown = RenrenorGeneralUtility.SecondsToTick (pNetwork.NetworkCooldown * 60.0f);
            return (nCurrentTick - nLastTick) < nCooldown;
        }

        /// <summary>
        /// Banner counterpart of the method above; both read the same dictionary, so ad and banner
        /// shows under one type name gate each other.
        /// </summary>
        public bool IsNetworkInCooldown (IRenrenorBanner pNetwork) {
            if (!m_dNetworkCooldowns.ContainsKey (pNetwork.GetType ().Name))
                return false;

            long nLastTick = m_dNetworkCooldowns[pNetwork.GetType ().Name];
            long nCurrentTick = DateTime.UtcNow.Ticks;

            long nCooldown = RenrenorGeneralUtility.SecondsToTick (pNetwork.NetworkCooldown * 60.0f);
            return (nCurrentTick - nLastTick) < nCooldown;
        }
    }
}
