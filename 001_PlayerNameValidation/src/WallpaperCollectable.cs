/*
 * A collectable tagged Wallpaper in Awake. Wallpaper builds the image address from a fixed prefix,
 * the stored name and ".jpg".
 */
using System;
using System.Collections;
using CollectableHash = System.Collections.Hashtable;

public class WallpaperCollectable : Collectable {

	public string wallpaper;
    private string link = "http://cdn.example/games/unlockables/ftsk/";
	
	public string Wallpaper { get { return link+wallpaper+".jpg"; } }
	
	private void Awake () {
		Type = Collectable.Category.Wallpaper;
	}
}
