/// <summary>
/// Three constants with implicit values 0 to 2; SoftCurrencyRewarded is zero and the default.
/// </summary>
public enum AnalyticsEvents {
    SoftCurrencyRewarded, HardCurrencyRewarded, ConvertedHardCurrencytoSoftCurrency
}
