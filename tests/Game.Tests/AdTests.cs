/*
 * Runs the ad system end to end against a Unity Ads network component. A root GameObject carries
 * AdHandler and RenrenorAdSystem, a child carries RenrenorUnityAds, and the system is initialised
 * from the XML in AD_CONFIG. AdHandler's attributed methods log every result into m_lResults, and
 * its filter method lets the test switch the Interstitial event off. PlayAd preloads, shows and
 * waits out each ad, so plays never overlap. The test then checks tag and filter gating, the daily
 * cap, the rewarded cooldown, and the exact results given to the per-call callback and to the
 * handler.
 */
using System;
using System.Collections.Generic;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using UnityEngine;
using Xunit;

public class AdTests : EngineTest
{
	public class AdHandler : RenrenorAdHandler
	{
		/// <summary>
		/// Each entry is "event service result"; rewarded entries add "namexvalue", or "-" when no
		/// RewardInfo arrives. The last assertion compares this list in order.
		/// </summary>
		public readonly List<string> m_lResults = new List<string>();
		/// <summary>
		/// Returned by AllowInterstitial, so setting it false makes CanShowEvent("Interstitial")
		/// false.
		/// </summary>
		public bool m_bAllowInterstitial = true;

		[AdEventHandler("Interstitial", RenrenorAdType.Non_Rewarded)]
		private void OnInterstitial(string sService, RenrenorAdSystem.AdResult eResult)
		{
			m_lResults.Add("Interstitial " + sService + " " + eResult);
		}

		[AdEventHandler("SecondChance", RenrenorAdType.Rewarded)]
		private void OnSecondChance(string sService, RenrenorAdSystem.AdResult eResult, RewardInfo pReward)
		{
			m_lResults.Add("SecondChance " + sService + " " + eResult + " " + (pReward == null ? "-" : pReward.Name + "x" + pReward.Value));
		}

		[AdFilterFunction("Interstitial")]
		private bool AllowInterstitial(AdEvent pEvent)
		{
			return m_bAllowInterstitial;
		}
	}

	/// <summary>
	/// One Unity Ads network with no cooldown, whose Android zones map video and rewarded.
	/// Interstitial allows two ads a day and carries segment payers and tags vip and returning.
	/// SecondChance has an AdCooldown of 5 and pays RewardName SecondChance with RewardValue 1,
	/// which yields the expected "SecondChancex1".
	/// </summary>
	private const string AD_CONFIG = "<AdSystemConfig><AdConversionRate>25</AdConversionRate>"
		+ "<AdNetworks><UnityAdsNetwork><Priority>1</Priority><NetworkCooldown>0</NetworkCooldown>"
		+ "<AndroidZones><video>video</video><rewarded>rewardedVideo</rewarded></AndroidZones></UnityAdsNetwork></AdNetworks>"
		+ "<AdEvent><EventName>Interstitial</EventName><ZoneName>video</ZoneName><MaxAdsPerDay>2</MaxAdsPerDay>"
		+ "<Segments>payers</Segments><PlayerTags>vip, returning</PlayerTags></AdEvent>"
		+ "<AdEvent><EventName>SecondChance</EventName><ZoneName>rewarded</ZoneName><AdCooldown>5</AdCooldown>"
		+ "<RewardInfo><RewardName>SecondChance</RewardName><RewardValue>1</RewardValue></RewardInfo></AdEvent>"
		+ "</AdSystemConfig>";

	/// <summary>
	/// Preloads, waits (limit 1000) until the event is available, then requires dShow to return
	/// true and the ad to be playing at once. It then waits (limit 2000) for the ad to stop, so the
	/// next play starts clean.
	/// </summary>
	private static void PlayAd(RenrenorAdSystem pAds, string sEvent, Func<bool> dShow)
	{
		pAds.PreloadAd(sEvent);
		Assert.True(RunUntil(() => pAds.AreAdsAvailable(sEvent), 1000));
		Assert.True(dShow());
		Assert.True(pAds.IsPlayingAd());
		Assert.True(RunUntil(() => !pAds.IsPlayingAd(), 2000));
	}

	[Fact]
	public void AdSystemShowsUnityAdsWithinTheirEventsCapsCooldownsAndTags()
	{
		GameObject pRoot = new GameObject("AdSystem");
		GameObject pNetwork = new GameObject("RenrenorUnityAds");
		pNetwork.transform.SetParent(pRoot.transform);
		pNetwork.AddComponent<RenrenorUnityAds>();
		AdHandler pHandler = pRoot.AddComponent<AdHandler>();
		RenrenorAdSystem pAds = pRoot.AddComponent<RenrenorAdSystem>();
		pAds.Initialize(new AdSystemConfig(AD_CONFIG));

		Assert.True(pAds.ValidateRenrenorAdSystem());
		Assert.Equal(25f, pAds.AdConversionRate);
		Assert.Equal("payers", pAds.GetSegmentsFromEvent("Interstitial"));
		// "returning" is one of the event's PlayerTags and allows the event; "guest" is not listed
		// and blocks it.
		Assert.True(pAds.CanShowEvent("Interstitial", new[] { "returning" }));
		Assert.False(pAds.CanShowEvent("Interstitial", new[] { "guest" }));
		pHandler.m_bAllowInterstitial = false;
		Assert.False(pAds.CanShowEvent("Interstitial"));
		// Must be restored before the plays below, since with the flag false
		// CanShowEvent("Interstitial") was just shown to be false.
		pHandler.m_bAllowInterstitial = true;

		List<string> lShown = new List<string>();
		// Only this play and the refused call at the end pass a per-call callback, which gets the
		// service and result without the event name. So lShown ends with exactly two entries.
		PlayAd(pAds, "Interstitial", () => pAds.ShowAd("Interstitial", (sService, eResult) => lShown.Add(sService + " " + eResult)));
		PlayAd(pAds, "SecondChance", () => pAds.ShowRewardAd("SecondChance"));
		PlayAd(pAds, "Interstitial", () => pAds.ShowAd("Interstitial"));

		// Two interstitials a day, and the rewarded event waits five minutes between ads.
		Assert.False(pAds.CanShowEvent("Interstitial"));
		// This is the third interstitial of the day. ShowAd returns false and still reports
		// UNAVAILABLE with an empty service name, to both the callback (" UNAVAILABLE") and the
		// handler ("Interstitial  UNAVAILABLE").
		Assert.False(pAds.ShowAd("Interstitial", (sService, eResult) => lShown.Add(sService + " " + eResult)));
		Assert.False(pAds.CanShowEvent("SecondChance"));
		Assert.Equal(new[] { "RenrenorUnityAds FINISHED", " UNAVAILABLE" }, lShown);
		Assert.Equal(new[]
		{
			"Interstitial RenrenorUnityAds FINISHED",
			"SecondChance RenrenorUnityAds FINISHED SecondChancex1",
			"Interstitial RenrenorUnityAds FINISHED",
			"Interstitial  UNAVAILABLE"
		}, pHandler.m_lResults);

		// The daily count is kept across sessions.
		Assert.True(new AdSystemConfig(AD_CONFIG).AdEvents["Interstitial"].ExceededAdRequestLimit());
	}

}
