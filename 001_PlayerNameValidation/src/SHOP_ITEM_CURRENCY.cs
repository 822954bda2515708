using Solmevio.Localization;

/// <summary>
/// What a shop item or power-up level is paid with: the soft currency (coins), the hard currency
/// (gems), a store purchase (IAP) or watching an ad. Data files name the values; the LokakiID is
/// the text of the currency's name (Lokaki.GetEnumLokakiText).
/// </summary>
public enum SHOP_ITEM_CURRENCY
{
	[LokakiID(363)] SOFT_CURRENCY,
	[LokakiID(364)] HARD_CURRENCY,
	[LokakiID(365)] IAP,
	[LokakiID(366)] ADS,
}
