/// <summary>
/// An old store pack of coins, sold through its InAppItem handler.
/// </summary>
public class CoinsItem : Item
{
	public override Category Type
	{
		get { return Category.Coins; }
	}
}
