using UnityEngine;

using Solmevio.AdSystem;
using Solmevio;
using Solmevio.Trigger;
using Solmevio.PlayerSegmentSystem;

/// <summary>
/// Static helper that combines the ad system, the web service state and the player's segment tags
/// before an ad event is shown.
/// </summary>
public class AdSystemHelper
{
    #region Ads
    /// <summary>
    /// Checks whether the ad event can be shown.
    /// </summary>
    /// <param name="sAdEventName">Ad event name.</param>
    /// <param name="bCheckAvailability">If set to <c>true</c> also checks ad availability.</param>
    /// <returns><c>true</c>, if the event can be shown, <c>false</c> otherwise.</returns>
    public static bool CanShowEvent(string sAdEventName, bool bCheckAvailability = false)
    {
        RenrenorAdSystem tAdSystem = RenrenorDirect.AdSystem;

        // Returns false while the ad system is absent or the web service is not ready, so no event
        // shows before both exist.
        if (tAdSystem != null && GameWebService.GetInstance().IsReady())
        {
            // The availability check is optional, so callers that preload when nothing is loaded
            // can still pass.
            if (bCheckAvailability && !tAdSystem.AreAdsAvailable(sAdEventName))
            {
                return false;
            }

            // The event shows only when the player carries the segment tag and the ad system also
            // allows the event.
            var sSegmentTag = tAdSystem.GetSegmentsFromEvent(sAdEventName);
            return PlayerSegmentSystem.HasTag(sSegmentTag)
                && tAdSystem.CanShowEvent(sAdEventName);
        }
        return false;
    }
    #endregion
}
