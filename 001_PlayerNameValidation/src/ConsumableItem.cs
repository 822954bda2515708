using UnityEngine;

/// <summary>
/// An old store item bought one at a time, up to MaxQuantity, and used up by Use.
/// </summary>
public class ConsumableItem : Item
{
	public int quantity;
	public int MaxQuantity;

	public int Quantity
	{
		get { return quantity; }
	}

	public override Category Type
	{
		get { return Category.Consumable; }
	}

	public override Store.Status Buy()
	{
		if (quantity >= MaxQuantity)
		{
			return Store.Status.ConsumableAtMaxQuantity;
		}
		return base.Buy();
	}

	public override void Bought()
	{
		quantity = Mathf.Min(quantity + 1, MaxQuantity);
		base.Bought();
	}

	/// <summary>
	/// Uses one; nothing happens when there is none.
	/// </summary>
	public void Use()
	{
		if (quantity <= 0)
		{
			return;
		}
		quantity--;
		Save();
		Inventory.NotifyUpdated();
	}

	protected override void Load()
	{
		quantity = PlayerPrefs.GetInt(GetPrefsKey("Quantity"), quantity);
	}

	protected override void Save()
	{
		PlayerPrefs.SetInt(GetPrefsKey("Quantity"), quantity);
		PlayerPrefs.Save();
	}
}
