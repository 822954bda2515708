/*
 * Adds a public integer distance to ConsumableItem.
 */
using UnityEngine;

public class DashItem : ConsumableItem
{
	public int distance;
}
