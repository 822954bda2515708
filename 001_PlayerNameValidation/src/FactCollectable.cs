/*
 * A collectable that holds a fact string and tags its category as Fact in Awake.
 */
using System;
using System.Collections;
using CollectableHash = System.Collections.Hashtable;

public class FactCollectable : Collectable {

	public string fact;

	public string Fact { get { return fact; } }

	protected void Awake () {
		Type = Collectable.Category.Fact;
	}
}
