/*
 * A collectable that holds a soundtrack name and tags its category as Soundtrack in Awake.
 */
using System;
using System.Collections;
using CollectableHash = System.Collections.Hashtable;

public class SoundtrackCollectable : Collectable {

	public string soundtrack;
	
	public string Soundtrack { get { return soundtrack; } }
	
	protected void Awake () {
		Type = Collectable.Category.Soundtrack;
	}
}
