/*
 * Banner counterpart of the ad contract. It has the same initialize, state-query and preload
 * steps, but ShowBanner reports only a bool, and HideBanner removes a shown banner.
 */
using Solmevio.AdSystem.Config;
using System;
namespace Solmevio.AdSystem
{
	public interface IRenrenorBanner
	{
		void InitializeBanner(AdSystemConfig pConfiguration);
		bool IsBannerInitialized();
		bool IsPlayingBanner();
		bool IsPreloadingBanner();
		bool AreBannersAvailable(AdEvent pAdEvent);
		void PreloadBanner(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse);
		void ShowBanner(AdEvent pAdEvent, Action<bool> OnAdFinished);
		void HideBanner();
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
