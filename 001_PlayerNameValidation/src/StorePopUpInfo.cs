/*
 * Pop-up that shows an item's title and description, and its sprite name when a sprite is
 * assigned.
 */
using UnityEngine;

public class StorePopUpInfo : MonoBehaviour 
{
	public UIStoreManager manager;	
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite sprite;	
	
	Item item;
	public Item Item
	{
	    set
	    {
			item = value;
			titleLabel.text = item.Title;
			descriptionLabel.text = item.Description;
			
			if(sprite)
				sprite.spriteName = item.SpriteName;
		}
		
		get{ 			
			return item;
		}
	}
}
