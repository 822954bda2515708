/*
 * Contract for one ad network. It is initialized from an AdSystemConfig, answers readiness,
 * playing and availability queries per AdEvent, preloads with a bool-and-message callback, and
 * shows an ad that reports an AdResult. Each network also exposes Priority and NetworkCooldown
 * values.
 */
using Solmevio.AdSystem.Config;
using static Solmevio.AdSystem.RenrenorAdSystem;
using System;
namespace Solmevio.AdSystem
{
	public interface IRenrenorAdvertisement
	{
		void InitializeAd(AdSystemConfig pConfiguration);
		bool IsAdInitialized();
		bool IsPlayingAd();
		bool IsPreloadingAd();
		bool AreAdsAvailable(AdEvent pAdEvent);
		void ShowAd(AdEvent pAdEvent, Action<AdResult> OnAdFinished);
		void PreloadAd(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse);
		int Priority
		{
			get;
		}
		float NetworkCooldown
		{
			get;
		}
	}
}
