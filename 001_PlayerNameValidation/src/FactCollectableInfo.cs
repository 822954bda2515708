/*
 * Collection card that asks its manager to show its fact collectable.
 */
using UnityEngine;

public class FactCollectableInfo : CollectableInfo 
{
	private void Open()
	{
		manager.ShowFact((FactCollectable) this.Collectable);
	}
}
