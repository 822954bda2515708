/*
 * Collection card that opens its picture collectable's Picture value through GameUtility.OpenURL.
 */
using UnityEngine;

public class PictureCollectableInfo : CollectableInfo 
{
	private void Open()
	{
		PictureCollectable pictureCollectable = (PictureCollectable) this.Collectable;
		GameUtility.OpenURL( pictureCollectable.Picture );
	}
}
