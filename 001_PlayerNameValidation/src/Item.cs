using UnityEngine;

/// <summary>
/// An item of the old in-game store: a component in the scene, known to Inventory by its object's
/// name (e.g. "pack001", "player1"). Buy pays the Price in soft currency, or asks the in-app store
/// when the handler is an InAppItem; Store.BuyItem then calls Bought to give the item. What an item
/// holds is kept in PlayerPrefs under its name.
/// </summary>
public abstract class Item : MonoBehaviour
{
	public enum Category
	{
		Upgradable,
		Consumable,
		Coins,
		Permanent,
	}

	public string Title;
	public string Description;
	public string SpriteName;
	[Tooltip("Soft currency, or the in-app price text when the handler is an InAppItem")]
	public string Price;
	[Tooltip("The \"Handler\" child's component; an InAppItem makes this an in-app purchase")]
	public MonoBehaviour handler;

	public abstract Category Type { get; }

	protected virtual void Awake()
	{
		Load();
		Inventory.Add(this);
	}

	protected virtual void OnDestroy()
	{
		Inventory.Remove(this);
	}

	/// <summary>
	/// Pays for the item. Soft currency is taken here; an in-app item only starts its purchase.
	/// </summary>
	public virtual Store.Status Buy()
	{
		InAppItem pInAppItem = handler as InAppItem;
		if (pInAppItem != null)
		{
			return pInAppItem.Buy();
		}

		int iPrice;
		if (!int.TryParse(Price, out iPrice) || iPrice < 0)
		{
			return Store.Status.Error;
		}
		if (!Wallet.UseSoftCurrency(iPrice))
		{
			return Store.Status.NotEnoughCoins;
		}
		return Store.Status.BuySuccesfull;
	}

	/// <summary>
	/// Gives the paid item; subclasses add what it holds.
	/// </summary>
	public virtual void Bought()
	{
		Save();
		Inventory.NotifyUpdated();
	}

	protected virtual void Load()
	{
	}

	protected virtual void Save()
	{
	}

	protected string GetPrefsKey(string sField)
	{
		return "Inventory." + name + "." + sField;
	}
}
