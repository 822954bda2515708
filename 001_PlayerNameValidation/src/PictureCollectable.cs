/*
 * A collectable tagged Picture in Awake. Picture builds the image address from a fixed prefix, the
 * stored name and ".jpg".
 */
using System;
using System.Collections;
using CollectableHash = System.Collections.Hashtable;

public class PictureCollectable : Collectable {

	public string picture;
	private string link = "http://cdn.example/games/unlockables/ftsk/";
	
	public string Picture { get { return link+picture+".jpg"; } }
	
	protected void Awake () {
		Type = Collectable.Category.Picture;
	}
}
