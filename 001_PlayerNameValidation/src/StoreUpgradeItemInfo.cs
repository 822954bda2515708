/*
 * Store card for an upgradable item. Setting Item fills its labels and shows level progress as a
 * fill, then either shows the price or, at the maximum level, destroys the buy controls.
 */
using UnityEngine;

public class StoreUpgradeItemInfo : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite sprite;	
	public UILabel priceLabel;
	public UISprite levelSprite;
	
	public GameObject buyButton;
	public GameObject buyLabel;
	public GameObject price;
	public GameObject currency;

	UIStoreManager store;
	UpgradableItem item;
	public Item Item
	{
	    set
	    {
			item = (UpgradableItem) value;
			titleLabel.text = item.Title;
			descriptionLabel.text = item.Description;
			
			if(levelSprite)
				levelSprite.fillAmount = (float)item.Level /(float)item.MaxLevel;
			
			if(sprite)
				sprite.spriteName = item.SpriteName;

			if(item.Level == item.MaxLevel)
			{
				MakeUnbuyable();
			}else
			{
				priceLabel.text = item.Price;
			}
		}
		
		get{ 			
			return item;
		}
	}
	
	public UIStoreManager Store
	{
		set
	    {
			store = value;
		}
		
		get{ 			
			return store;
		}
	}
	
	void Buy()
	{
        // Buy does nothing until Store has been set.
        if(store != null)
		store.ShowPopup(this.Item);
	}
	
	void MakeUnbuyable()
	{			
        // Each control is destroyed only if it is assigned.
        if(buyButton != null)
		Spawner.Destroy(buyButton);
        if(buyLabel != null)
		Spawner.Destroy(buyLabel);
        if(price != null)
		Spawner.Destroy(price);
        if(currency != null)
		Spawner.Destroy(currency);
	}
}
