/*
 * Test handler that mirrors the ad system's state in a UI. Once a second three toggles show
 * whether the Banner, Interstitial and Reward events are loaded. Attribute-tagged methods log
 * preload outcomes and ad results for the same three names.
 */
using Solmevio;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TestAdsHandler : RenrenorAdHandler
{
    [SerializeField]
    private RenrenorAdSystem m_pAdSystem = null;

    [Header("Toggles")]

    [SerializeField]
    private Toggle m_pRewardToggle = null;

    [SerializeField]
    private Toggle m_pInterstitialToggle = null;

    [SerializeField]
    private Toggle m_pBannerToggle = null;

    protected virtual void Start()
    {
        // Start runs once, so polling begins once per component lifetime.
        StartCoroutine(UpdateStatusCoroutine());
    }

    private IEnumerator UpdateStatusCoroutine()
    {
        // The loop ends at the first check after the component is disabled; re-enabling does not
        // restart it.
        while (enabled)
        {
            UpdateStatus();
            yield return new WaitForSeconds(1f);
        }
    }

    private void UpdateStatus()
    {
        // These event names must match the attribute names below; banners use their own
        // availability query.
        m_pBannerToggle.isOn = m_pAdSystem.AreBannersAvailable("Banner");
        m_pInterstitialToggle.isOn = m_pAdSystem.AreAdsAvailable("Interstitial");
        m_pRewardToggle.isOn = m_pAdSystem.AreAdsAvailable("Reward");
    }

    /// <summary>
    /// Preload handlers take the available flag and an error text for the named event.
    /// </summary>
    [AdPreloadHandler("Banner")]
    protected virtual void BannerPreloadAdEventHandler(bool bAvailable, string sError)
    {
        Debug.Log("Available: " + bAvailable + " Error: " + sError);
    }
    
    [AdPreloadHandler("Interstitial")]
    protected virtual void InterstitialPreloadAdEventHandler(bool bAvailable, string sError)
    {
        Debug.Log("Available: " + bAvailable + " Error: " + sError);
    }
    
    [AdPreloadHandler("Reward")]
    protected virtual void RewardPreloadAdEventHandler(bool bAvailable, string sError)
    {
        Debug.Log("Available: " + bAvailable + " Error: " + sError);
    }

    /// <summary>
    /// Handler signatures differ by ad type: banner gets service and shown flag, reward adds
    /// RewardInfo to the result, and interstitial gets only the result.
    /// </summary>
    [AdEventHandler("Banner", RenrenorAdType.BANNER)]
    protected virtual void BannerEventAdEventHandler(string sService, bool bShown)
    {
        Debug.Log("Banner was show: " + bShown);
    }

    [AdEventHandler("Reward", RenrenorAdType.REWARD)]
    protected virtual void RewardEventAdEventHandler(string sService, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
    {
        Debug.Log("Result: " + eAdResult + " Reward: " + pRewardInfo);
    }

    [AdEventHandler("Interstitial", RenrenorAdType.INTERSTITIAL)]
    protected virtual void InterstitialEventAdEventHandler(string sService, RenrenorAdSystem.AdResult eAdResult)
    {
        Debug.Log("Result: " + eAdResult);
    }
}
