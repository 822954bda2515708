using System;
using System.Collections.Generic;

/// <summary>
/// The old store's items: every Item in the loaded scenes, by its object's name.
/// </summary>
public static class Inventory
{
	public static event Action OnItemsUpdated;

	private static readonly List<Item> s_lItems = new List<Item>();

	public static Item[] Items
	{
		get { return s_lItems.ToArray(); }
	}

	/// <summary>
	/// Null when no item has that name.
	/// </summary>
	public static Item GetItem(string sId)
	{
		for (int i = 0; i < s_lItems.Count; i++)
		{
			if (s_lItems[i] != null && s_lItems[i].name == sId)
			{
				return s_lItems[i];
			}
		}
		return null;
	}

	internal static void Add(Item pItem)
	{
		if (!s_lItems.Contains(pItem))
		{
			s_lItems.Add(pItem);
			NotifyUpdated();
		}
	}

	internal static void Remove(Item pItem)
	{
		if (s_lItems.Remove(pItem))
		{
			NotifyUpdated();
		}
	}

	internal static void NotifyUpdated()
	{
		Action dOnItemsUpdated = OnItemsUpdated;
		if (dOnItemsUpdated != null)
		{
			dOnItemsUpdated();
		}
	}
}
