using UnityEngine;

/// <summary>
/// An old store item bought once and kept (e.g. a playable character).
/// </summary>
public class PermanentItem : Item
{
	public bool Purchased;

	public override Category Type
	{
		get { return Category.Permanent; }
	}

	public override Store.Status Buy()
	{
		if (Purchased)
		{
			return Store.Status.Error;
		}
		return base.Buy();
	}

	public override void Bought()
	{
		Purchased = true;
		base.Bought();
	}

	protected override void Load()
	{
		Purchased = PlayerPrefs.GetInt(GetPrefsKey("Purchased"), Purchased ? 1 : 0) == 1;
	}

	protected override void Save()
	{
		PlayerPrefs.SetInt(GetPrefsKey("Purchased"), Purchased ? 1 : 0);
		PlayerPrefs.Save();
	}
}
