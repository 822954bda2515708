/// <summary>
/// The child elements of a ShoppingInfo item that ShopItemData reads; a member's name is the
/// element's name.
/// </summary>
public enum RewardType
{
	Reward,
	SegmentTarget,
	LokakiName,
	LokakiDescription,
	AdName,
	ViewData,
	BestValue,
	MostPopular,
}
