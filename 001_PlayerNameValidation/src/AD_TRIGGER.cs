/// <summary>
/// Three constants numbered 0 to 2 by declaration order; OnRewardAdResult is the default.
/// </summary>
public enum AD_TRIGGER {
    OnRewardAdResult, OnInterstitialAdResult, OnBannerResult
}
