using Solmevio.Localization;

/// <summary>
/// What a pickup gives during a run: coins (soft currency) or gems (hard currency). Mission data
/// names the values; the LokakiID is the text of the item's name.
/// </summary>
public enum ITEM_TYPE
{
	[LokakiID(361)] SoftCurrency,
	[LokakiID(362)] HardCurrency,
}
