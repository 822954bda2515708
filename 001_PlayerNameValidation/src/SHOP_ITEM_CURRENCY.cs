/// <summary>
/// What a shop item or power-up level is paid with: the soft currency (coins), the hard currency
/// (gems), a store purchase (IAP) or watching an ad. Data files name the values.
/// </summary>
public enum SHOP_ITEM_CURRENCY
{
	SOFT_CURRENCY,
	HARD_CURRENCY,
	IAP,
	ADS,
}
