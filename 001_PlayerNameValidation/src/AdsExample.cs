/*
 * Test screen that sets up the serialized ad system from a config text asset, then preloads or
 * shows the ad event picked in a dropdown. The dropdown caption is read again on each button
 * press.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;

public class AdsExample : MonoBehaviour
{
    /// <summary>
    /// Member names double as the ad event names sent to the ad system through ToString, so they
    /// must match configured events.
    /// </summary>
    public enum AdEventName
    {
        Interstitial,
        Reward,
        Banner
    }

    [SerializeField]
    private RenrenorAdSystem m_pAdSystem = null;

    [SerializeField]
    private Dropdown m_pAdTypeDropdown = null;

    protected virtual void Awake()
    {
        // Resources.Load gives null if no asset sits at this path, and reading text then throws.
        var pAsset = Resources.Load<TextAsset>("Game Settings/AdSystemConfig");
        var pAdConfig = new AdSystemConfig(pAsset.text);
        m_pAdSystem.Initialize(pAdConfig);
    }

    #region Ads
    /// <summary>
    /// Preloads the ad.
    /// </summary>
    public void PreloadAd()
    {
        var sText = m_pAdTypeDropdown.captionText.text;
        // Parsing ignores case, so a caption "reward" yields Reward and sends "Reward". A caption
        // matching no member makes Enum.Parse throw.
        var tEventName = (AdEventName) Enum.Parse(typeof(AdEventName), sText, true);
        switch (tEventName)
        {
            case AdEventName.Banner:
                m_pAdSystem.PreloadBanner(tEventName.ToString());
                break;
            default:
                m_pAdSystem.PreloadAd(tEventName.ToString());
                break;
        }
    }

    /// <summary>
    /// Shows the ad.
    /// </summary>
    public void ShowAd()
    {
        var sText = m_pAdTypeDropdown.captionText.text;
        var tEventName = (AdEventName) Enum.Parse(typeof(AdEventName), sText, true);
        // Banner and Interstitial each get their own call; Reward falls to default and uses
        // ShowRewardAd.
        switch (tEventName)
        {
            case AdEventName.Banner:
                m_pAdSystem.ShowBanner(tEventName.ToString());
                break;
            case AdEventName.Interstitial:
                m_pAdSystem.ShowAd(tEventName.ToString());
                break;
            default:
                m_pAdSystem.ShowRewardAd(tEventName.ToString());
                break;
        }
    }
    #endregion
}
