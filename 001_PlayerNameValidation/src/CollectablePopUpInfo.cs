/*
 * Pop-up card for a collectable: the Collectable setter writes the title and icon and hides the
 * description and picture, and the FactCollectable setter runs it first, then shows the
 * description again filled with the fact text.
 */
using UnityEngine;

public class CollectablePopUpInfo : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite iconSprite;
	public UITexture pictureSprite;
			
	Collectable collectable;
	UICollectableManager manager;
	
	/// <summary>
	/// Represented collectable 
	/// </summary>
	public Collectable FactCollectable
	{
		get{ return collectable;}
		
		set{ 
			
			this.Collectable = value;			
			
			// The cast needs the assigned value to be a FactCollectable; any other type throws
			// here.
			FactCollectable factCollectable = (FactCollectable) collectable;
			descriptionLabel.gameObject.active = true;
			descriptionLabel.text = factCollectable.Fact;
			
		}
	}
	
	public Collectable Collectable
	{
		get{ return collectable;}
		
		set{ 
			collectable = value; 
			titleLabel.text = collectable.LocalizedTitle;
			
			if( iconSprite)
				iconSprite.spriteName = collectable.Icon;
			
			if( descriptionLabel != null)
				descriptionLabel.gameObject.active = false;
			
			pictureSprite.gameObject.active = false;
		}
	}
}
