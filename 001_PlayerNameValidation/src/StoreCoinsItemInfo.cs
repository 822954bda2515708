/*
 * Store card for a coins item. Setting Item fills the title, description, price and sprite, and
 * Buy passes the item to the store's pop-up.
 */
using UnityEngine;

public class StoreCoinsItemInfo : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite sprite;	
	public UILabel priceLabel;
	
	public GameObject price;
	public GameObject currency;

	UIStoreManager store;
	CoinsItem item;
	public Item Item
	{
	    set
	    {
			// Any Item that is not a CoinsItem makes this cast throw.
			item = (CoinsItem) value;
			titleLabel.text = item.Title;
			descriptionLabel.text = item.Description;
			priceLabel.text = item.Price;
			
			if(sprite)
				sprite.spriteName = item.SpriteName;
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
        store.ShowPopup(this.Item);
	}
}
