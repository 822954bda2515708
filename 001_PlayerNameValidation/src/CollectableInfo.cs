using UnityEngine;

/// <summary>
/// Component used by all the cards of the Collect section.
/// </summary>
public class CollectableInfo : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UISprite iconSprite;
	
	protected Collectable collectable;
	protected UICollectableManager manager;
	
	/// <summary>
	/// Represented collectable 
	/// </summary>
	public Collectable Collectable
	{
		get{ return collectable;}
		
		set{ 
			collectable = value; 
			
			titleLabel.text = collectable.LocalizedTitle;
			descriptionLabel.text = collectable.LocalizedDescription;
			
			if( iconSprite && collectable.Completed)
			    iconSprite.spriteName = collectable.Icon;
			
		}
	}
	
	/// <summary>
	/// Manager where the card was created 
	/// </summary>
	public UICollectableManager Manager
	{
		get{ return manager;}
		
		set{ manager = value;}
	}
}
