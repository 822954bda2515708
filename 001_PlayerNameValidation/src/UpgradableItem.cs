using UnityEngine;

/// <summary>
/// An old store item bought level by level up to MaxLevel.
/// </summary>
public class UpgradableItem : Item
{
	public int Level;
	public int MaxLevel;

	public override Category Type
	{
		get { return Category.Upgradable; }
	}

	public override Store.Status Buy()
	{
		if (Level >= MaxLevel)
		{
			return Store.Status.UpgradeAtMaxLevel;
		}
		return base.Buy();
	}

	public override void Bought()
	{
		Level = Mathf.Min(Level + 1, MaxLevel);
		base.Bought();
	}

	protected override void Load()
	{
		Level = PlayerPrefs.GetInt(GetPrefsKey("Level"), Level);
	}

	protected override void Save()
	{
		PlayerPrefs.SetInt(GetPrefsKey("Level"), Level);
		PlayerPrefs.Save();
	}
}
