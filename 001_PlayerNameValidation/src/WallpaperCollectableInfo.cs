/*
 * Collection card that opens its wallpaper collectable's Wallpaper value through
 * GameUtility.OpenURL.
 */
using UnityEngine;

public class WallpaperCollectableInfo : CollectableInfo 
{
	private void Open()
	{	
		WallpaperCollectable wallpaperCollectable = (WallpaperCollectable) this.Collectable;
		GameUtility.OpenURL( wallpaperCollectable.Wallpaper );
	}
}
