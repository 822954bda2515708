/*
 * Base component holding a Collectable, reporting zero progress unless overridden.
 */
using UnityEngine;

public class CollectableHandler : MonoBehaviour {

	public Collectable collectable;

	public virtual float Progress {
		get {
			return 0f;
		}
	}
}
