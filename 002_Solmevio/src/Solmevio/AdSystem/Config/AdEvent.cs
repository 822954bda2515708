/*
 * Tracks an ad event's display history and the limits it must respect before an ad is shown. The
 * constructor loads past display times from PlayerPrefsX under a key built from the event name.
 * UpdateAdsDisplayedTime puts the current UTC time at the front, trims the list to MaxAdsPerDay
 * and writes it back. ExceededAdRequestLimit and IsInAdCooldown read that list,
 * IsInStartupAdCooldown reads the app's run time, and IsServiceBlacklisted checks the network
 * blacklist. The list is kept newest first, so First is the latest display and Last the oldest one
 * kept.
 */
using System;
using static Solmevio.Utils.UnityPrefs;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.AdSystem.Config
{
    public class AdEvent
    {
        public const string ADS_DISPLAY_COUNT_KEY = "AdsDisplayCount";
        public const int DEFAULT_MAX_ADS_PER_DAY = 100;
        public const float DEFAULT_AD_COOLDOWN = 0;
        public const float DEFAULT_STARTUP_AD_COOLDOWN = 0;

        public AdEvent(string sEventName, string sZoneName)
        {
            // EventName must be set before LoadAdsDisplayedTimes runs below, because the storage
            // key is built from it; calling the loader earlier would read under a key without the
            // event name.
            this.EventName = sEventName;
            this.ZoneName = sZoneName;
            this.PlayerTags = new string[0];
            this.Segments = string.Empty;
            this.MaxAdsPerDay = DEFAULT_MAX_ADS_PER_DAY;
            this.AdCooldown = DEFAULT_AD_COOLDOWN;
            this.StartupAdCooldown = DEFAULT_STARTUP_AD_COOLDOWN;
            this.AdsDisplayedTimes = LoadAdsDisplayedTimes();
            this.NetworkBlacklist = new List<string>();        
            this.AdPlacement = AdPlacement.Fullscreen;
        }

        public string EventName
        {
            get;
            private set;
        }

        public RewardInfo Reward {
            get;
            set;
        }

        public string ZoneName
        {
            get;
            private set;
        }

        public string[] PlayerTags
        {
            get;
            set;
        }

        public string Segments
        {
            get;
            set;
        }

        public int MaxAdsPerDay
        {
            get;
            set;
        }

        public double AdCooldown
        {
            get;
            set;
        }

        public double StartupAdCooldown 
        {
            get;
            set;
        }

        public LinkedList<DateTime> AdsDisplayedTimes
        {
            get;
            set;
        }

        public List<string> NetworkBlacklist
        {
            get;
            set;
        }

        public AdPlacement AdPlacement
        {
            get;
            set;
        }

        private LinkedList<DateTime> LoadAdsDisplayedTimes()
        {
            LinkedList<DateTime> lDisplayedAdsTimes = new LinkedList<DateTime>();

            string sPlayerPrefKey = this.EventName + " " + ADS_DISPLAY_COUNT_KEY;
            string[] sAdsArrayDated = PlayerPrefsX.GetStringArray(sPlayerPrefKey);

            if (sAdsArrayDated != null)
            {
                for (int i = 0; i < sAdsArrayDated.Length; i++)
                {
                    long lTimeTicks;
                    // Entries that are not valid tick counts are skipped rather than failing the
                    // whole load.
                    if (long.TryParse(sAdsArrayDated[i], out lTimeTicks))
                    {
                        lDisplayedAdsTimes.AddLast(new DateTime(lTimeTicks));
                    }
                }
            }
            return lDisplayedAdsTimes;
        }

        private void SaveAdsDisplayedTimes(DateTime[] lAdsDisplayedTimes)
        {
            if (lAdsDisplayedTimes != null)
            {
                string[] sAdsArrayDated = new string[lAdsDisplayedTimes.Length];
                for (int i = 0; i < lAdsDisplayedTimes.Length; i++)
                {
                    // Times are stored as tick counts of the UTC values from
                    // UpdateAdsDisplayedTime, and the reloaded DateTime keeps those ticks, so
                    // later comparisons against DateTime.UtcNow line up.
                    sAdsArrayDated[i] = lAdsDisplayedTimes[i].Ticks.ToString();
                }
                string sPlayerPrefKey = this.EventName + " " + ADS_DISPLAY_COUNT_KEY;
                PlayerPrefsX.SetStringArray(sPlayerPrefKey, sAdsArrayDated);
            }
        }

        /// <summary>
        /// 
        /// Updates the timers for the display for this event.
        /// 
        /// </summary>
        public void UpdateAdsDisplayedTime()
        {            
            // Drops the oldest entries until one slot is free, so after the insert the list holds
            // at most MaxAdsPerDay times; e.g. with a limit of 3 and three entries, the oldest
            // goes and now joins the other two. The Count > 0 guard stops the loop when
            // MaxAdsPerDay is 0 or below.
            while (this.AdsDisplayedTimes.Count > 0 && this.AdsDisplayedTimes.Count >= this.MaxAdsPerDay)
            {
                this.AdsDisplayedTimes.RemoveLast();
            }
            this.AdsDisplayedTimes.AddFirst(DateTime.UtcNow);

            SaveAdsDisplayedTimes(AdsDisplayedTimes.ToArray());
        }    

        /// <summary>
        /// 
        /// Returns <c>true</c> if the maximum ads limit configured for the event has been exceeded within the last 24 hours.
        /// 
        /// </summary>
        public bool ExceededAdRequestLimit()
        {
            // Only when the list is full does its oldest entry mark the start of the last
            // MaxAdsPerDay displays; e.g. limit 3 with the oldest of three shown 20 hours ago
            // gives 20/24 of a day, below 1, so true.
            if (AdsDisplayedTimes.Count >= this.MaxAdsPerDay && this.AdsDisplayedTimes.Last != null)
            {
                DateTime lastDate = this.AdsDisplayedTimes.Last.Value;
                DateTime timenow = DateTime.UtcNow;
                var delta = timenow - lastDate;
                return delta.TotalDays < 1;
            }
            return false;
        }

        /// <summary>
        /// 
        /// Returns <c>true</c> in case the cooldown for ads per session of the event has not been exceeded
        /// 
        /// </summary>
        public bool IsInAdCooldown()
        {
            if (this.AdsDisplayedTimes.Count > 0 && this.AdsDisplayedTimes.First != null)
            {
                // First is the latest display and AdCooldown is read as minutes; e.g. AdCooldown 5
                // with the last ad 3 minutes ago gives 3 < 5, so still in cooldown.
                return (DateTime.UtcNow - this.AdsDisplayedTimes.First.Value).TotalMinutes < this.AdCooldown;
            }
            return false;
        }

        /// <summary>
        /// 
        /// Return <c>true</c> in case the cooldown for ads per open of the app of the event has not been exceeded
        /// 
        /// </summary>
        public bool IsInStartupAdCooldown()
        {
            // Time.realtimeSinceStartup counts seconds since the app started, turned into minutes
            // so StartupAdCooldown is compared in minutes; e.g. 90 s becomes 1.5, below a cooldown
            // of 2.
            double time = TimeSpan.FromSeconds(Time.realtimeSinceStartup).TotalMinutes;
            return time < this.StartupAdCooldown;
        }

        /// <summary>
        /// 
        /// Return <c>true</c> in case the service name passed in sServiceName is blacklisted for this event
        /// 
        /// </summary>
        public bool IsServiceBlacklisted(string sServiceName)
        {
            return this.NetworkBlacklist.Contains(sServiceName);
        }
    }
}
