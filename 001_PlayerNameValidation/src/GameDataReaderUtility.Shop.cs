using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The shop items of ShoppingInfo (&lt;ShoppingInfo&gt;&lt;item id=".." order=".." ...&gt;), in shop order.
/// </summary>
public static partial class GameDataReaderUtility
{
	private static ShopItemData[] m_vShopItems;

	/// <summary>
	/// Every shop item, sorted by order and then id; the array is the caller's own.
	/// </summary>
	public static ShopItemData[] GetShopItemDataAll()
	{
		return (ShopItemData[])GetShopItems().Clone();
	}

	/// <summary>
	/// The shop item with this id, or null.
	/// </summary>
	public static ShopItemData GetShopItemData(int iId)
	{
		foreach (ShopItemData pItem in GetShopItems())
		{
			if (pItem.GetId() == iId)
			{
				return pItem;
			}
		}
		return null;
	}

	private static ShopItemData[] GetShopItems()
	{
		if (m_vShopItems == null)
		{
			List<ShopItemData> lItems = new List<ShopItemData>();
			XmlDocument pDocument = LoadXml(GameDataDownloader.FILES.ShoppingInfo);
			if (pDocument != null && pDocument.DocumentElement != null)
			{
				foreach (XmlNode pNode in pDocument.DocumentElement.SelectNodes("item"))
				{
					ShopItemData pItem = new ShopItemData();
					pItem.SetXmlNode(pNode);
					lItems.Add(pItem);
				}
			}
			lItems.Sort();
			m_vShopItems = lItems.ToArray();
		}
		return m_vShopItems;
	}

	static partial void ClearShopCache()
	{
		m_vShopItems = null;
	}
}
