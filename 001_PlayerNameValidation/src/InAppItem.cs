using UnityEngine;

/// <summary>
/// The in-app purchase handler of an old store item (the item's "Handler" child): buying it asks the
/// in-app store for it; the item is given only when that purchase completes.
/// </summary>
public class InAppItem : MonoBehaviour
{
	public Item Parent;

	public Store.Status Buy()
	{
		return InAppPurchase.Purchase(this);
	}
}
