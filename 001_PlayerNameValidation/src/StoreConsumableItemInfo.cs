/*
 * Store card for a consumable item. Setting Item fills its labels, then either shows the price or,
 * once quantity equals the maximum, destroys the buy controls.
 */
using UnityEngine;

public class StoreConsumableItemInfo : MonoBehaviour 
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite sprite;	
	public UILabel priceLabel;
	public UILabel quantityLabel;

	public GameObject buyButton;
	public GameObject price;
	public GameObject currency;

	UIStoreManager store;
	ConsumableItem item;
	public Item Item
	{
	    set
	    {
			item = (ConsumableItem) value;
			titleLabel.text = item.Title;
			descriptionLabel.text = item.Description;
			// Quantity is capped for display, so 7 with a maximum of 5 shows x5.
			quantityLabel.text = "x"+Mathf.Min(item.Quantity,item.MaxQuantity);
			
			if(sprite)
				sprite.spriteName = item.SpriteName;

			// Only exact equality removes the buy controls, and in that case the price label is
			// left unset.
			if(item.Quantity == item.MaxQuantity)
			{
				MakeUnbuyable();
			}else{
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
        store.ShowPopup(this.Item);
	}
	
	void MakeUnbuyable()
	{	
		Spawner.Destroy(buyButton);
		Spawner.Destroy(price);
		Spawner.Destroy(currency);
	}
}
