// The Host's part of the Unity player, for the store's screens: what their prefabs hold that a blank
// placeholder cannot give. The store's tabs and its rows (a power-up or shop item with name,
// description, level, stock and price, a buy and a details button), the wallet frame's coin and gem
// counts, the details popup's row, the boost choice's item template and timer.
using System.Collections.Generic;
using Solmevio.Spawnpool;
using UnityEngine;

public static partial class GameScenes
{
	#region Store prefabs

	private const int STORE_TAB_GROUP = 31;
	// Lokakit's "Owned: <Amount>".
	private const int LOKAKI_OWNED = 1638;

	/// <summary>
	/// The store, its details popup, the wallet frame and the boost choice.
	/// </summary>
	private static void RegisterStorePrefabs()
	{
		StorePopup pStore = LoadPanelPlaceholder<StorePopup>(UIPopupManager.RESOURCE_PATH);
		BuildStoreTabs((UIRenrenorTabManager)GetField(pStore, "m_tabManager"));
		SetField(GetField(pStore, "m_poolStoreItem"), "m_Prefab", CreateStoreRow("StoreItem").gameObject);
		GameObject goSeparator = EngineHost.CreatePrefab("StoreSeparator");
		goSeparator.AddComponent<UISprite>();
		SetField(GetField(pStore, "m_poolSeparator"), "m_Prefab", goSeparator);
		// The list shows while connected; the connection's loading and fail content otherwise.
		UIRenrenorToggledObjects pScroll = (UIRenrenorToggledObjects)GetField(pStore, "m_pToggleScrollContent");
		SetField(pScroll, "m_vObjectsOn", new[] { ((Component)GetField(pStore, "m_scrollStoreItem")).gameObject, ((Component)GetField(pStore, "m_tableItems")).gameObject });
		Transform tFail = (Transform)GetField(pStore, "m_tContentFailConnect");
		SetField(pScroll, "m_vObjectsOff", new[] { tFail.gameObject });
		AddStoreLabel(tFail.gameObject, "noConnection", "MESSAGE_UI_NO_CONNECTION");

		StoreDetailsPopup pDetails = LoadPanelPlaceholder<StoreDetailsPopup>(UIPopupManager.RESOURCE_PATH);
		UnityEngine.Object.DestroyImmediate(((Component)GetField(pDetails, "m_pViewStoreItem")).gameObject, true);
		UIViewStoreItem pDetailsRow = CreateStoreRow("m_pViewStoreItem");
		pDetailsRow.transform.parent = pDetails.transform;
		SetField(pDetails, "m_pViewStoreItem", pDetailsRow);

		WalletCurrencyFrame pWallet = LoadPanelPlaceholder<WalletCurrencyFrame>(UIFrameManager.RESOURCE_PATH);
		GameObject goContent = ((Component)GetField(pWallet, "m_pContent")).gameObject;
		CreateCurrencyView(goContent, "coins", SHOP_ITEM_CURRENCY.SOFT_CURRENCY, UIViewCurrency.WALLET_INTERACTION.ReflectsData);
		CreateCurrencyView(goContent, "gems", SHOP_ITEM_CURRENCY.HARD_CURRENCY, UIViewCurrency.WALLET_INTERACTION.ReflectsData);

		// The boost choice: its items are copies of one power-up row with a single button, which
		// the popup wires to itself.
		ConsumablePowerPopup pChoice = LoadPanelPlaceholder<ConsumablePowerPopup>(UIPopupManager.RESOURCE_PATH);
		UnityEngine.Object.DestroyImmediate(((Component)GetField(pChoice, "m_pSampleItemView")).gameObject, true);
		GameObject goSample = AddChild(pChoice.gameObject, "m_pSampleItemView");
		goSample.AddComponent<UIWidget>();
		UIViewPowerupItem pSample = goSample.AddComponent<UIViewPowerupItem>();
		BuildPowerupRow(pSample, false);
		SetField(pChoice, "m_pSampleItemView", pSample);
		AddStoreLabel(pChoice.gameObject, "title", "UI_CHOOSE_BOOST");
	}

	/// <summary>
	/// Upgrades, Boosts, Store: one toggle each (a group, so one is on), in StorePopup.SECTION order.
	/// </summary>
	private static void BuildStoreTabs(UIRenrenorTabManager pTabs)
	{
		List<UIToggle> lTabs = new List<UIToggle>();
		foreach (string sKey in new[] { "UI_UPGRADES", "UI_BOOSTS", "IAP" })
		{
			GameObject goTab = AddChild(pTabs.gameObject, ((StorePopup.SECTION)lTabs.Count).ToString());
			UIToggle pToggle = goTab.AddComponent<UIToggle>();
			pToggle.group = STORE_TAB_GROUP;
			lTabs.Add(pToggle);
			AddStoreLabel(goTab, "tab", sKey);
		}
		SetField(pTabs, "m_vTabs", lTabs.ToArray());
	}

	/// <summary>
	/// A store row: the item view around a shop item view (which is also a power-up view).
	/// </summary>
	private static UIViewStoreItem CreateStoreRow(string sName)
	{
		GameObject goRow = EngineHost.CreatePrefab(sName);
		goRow.AddComponent<UIWidget>();
		UIViewStoreItem pRow = goRow.AddComponent<UIViewStoreItem>();
		UIViewShopingItem pItem = AddChild(goRow, "Item").AddComponent<UIViewShopingItem>();
		BuildPowerupRow(pItem, true);
		SetField(pRow, "m_pShopingItem", pItem);

		SetField(pItem, "m_spriteIcon", AddChild(pItem.gameObject, "icon").AddComponent<UIRenrenorSprite>());
		SetField(pItem, "m_pToggleBestValue", CreateStoreBadge(pItem.gameObject, "bestValue", null));
		SetField(pItem, "m_pToggleMostPopular", CreateStoreBadge(pItem.gameObject, "mostPopular", null));
		UIRenrenorToggledObjects pFree = CreateStoreBadge(pItem.gameObject, "freeAmount", null);
		SetField(pItem, "m_pToggleFreeAmount", pFree);
		SetField(pItem, "m_labelFreeAmount", AddChild(((GameObject[])GetField(pFree, "m_vObjectsOn"))[0], "freeAmount").AddComponent<UIRenrenorLabel>());
		return pRow;
	}

	/// <summary>
	/// The power-up view's parts: name, description, level (upgradable ones), stock (consumables),
	/// the lock, the price and the buy button, and in the store a details button.
	/// </summary>
	private static void BuildPowerupRow(UIViewPowerupItem pItem, bool bDetails)
	{
		GameObject goItem = pItem.gameObject;
		SetField(pItem, "m_labelName", AddChild(goItem, "name").AddComponent<UIRenrenorLabel>());
		SetField(pItem, "m_labelDescription", AddChild(goItem, "description").AddComponent<UIRenrenorLabel>());

		UIRenrenorToggledObjects pUpgradeable = CreateStoreBadge(goItem, "upgradeable", null);
		SetField(pItem, "m_pToggleUpgradeable", pUpgradeable);
		GameObject goLevels = ((GameObject[])GetField(pUpgradeable, "m_vObjectsOn"))[0];
		AddStoreLabel(goLevels, "levelTitle", "UI_LEVEL");
		SetField(pItem, "m_labelLevel", AddChild(goLevels, "level").AddComponent<UIRenrenorLabel>());

		// The stock, in the text with the <Amount> tag that the view fills in.
		UIRenrenorToggledObjects pConsumable = CreateStoreBadge(goItem, "consumable", null);
		SetField(pItem, "m_pToggleConsumable", pConsumable);
		UIRenrenorLabel pQuantity = AddChild(((GameObject[])GetField(pConsumable, "m_vObjectsOn"))[0], "quantity").AddComponent<UIRenrenorLabel>();
		SetField(pQuantity, "m_bUseLokakiText", true);
		SetField(pQuantity, "m_iLokakiID", LOKAKI_OWNED);
		SetField(pItem, "m_labelQuantity", pQuantity);

		// The lock marks a power-up not bought yet (level 0); it draws a padlock only.
		SetField(pItem, "m_pToggleLock", CreateStoreBadge(goItem, "lock", null));
		SetField(pItem, "m_2dSpriteIcon", AddChild(goItem, "picture").AddComponent<UI2DSprite>());
		SetField(pItem, "m_pCurrencyView", CreateCurrencyView(goItem, "price", SHOP_ITEM_CURRENCY.SOFT_CURRENCY, UIViewCurrency.WALLET_INTERACTION.Requirement));

		UIRenrenorButton pBuy = AddChild(goItem, "buy").AddComponent<UIRenrenorButton>();
		SetField(pItem, "m_buttonAction", pBuy);
		if (bDetails)
		{
			pBuy.onClick.Add(new EventDelegate(pItem, "OnClickAction"));
			UIRenrenorButton pDetails = AddChild(goItem, "details").AddComponent<UIRenrenorButton>();
			pDetails.onClick.Add(new EventDelegate(pItem, "OnClickDetails"));
		}
	}

	/// <summary>
	/// A price or wallet amount: its value label and the coin and gem icons (each with its name,
	/// shown while the icon is).
	/// </summary>
	private static UIViewCurrency CreateCurrencyView(GameObject goParent, string sName, SHOP_ITEM_CURRENCY eType, UIViewCurrency.WALLET_INTERACTION eInteraction)
	{
		GameObject goView = AddChild(goParent, sName);
		UIViewCurrency pView = goView.AddComponent<UIViewCurrency>();
		SetField(pView, "m_eWalletInteraction", eInteraction);
		SetField(pView, "m_eType", eType);
		SetField(pView, "m_labelPriceValue", AddChild(goView, "value").AddComponent<UIRenrenorLabel>());
		GameObject goIcons = AddChild(goView, "icons");
		List<UIRenrenorSprite> lIcons = new List<UIRenrenorSprite>();
		foreach (string sKey in new[] { "UI_COINS", "UI_GEMS" })
		{
			GameObject goIcon = AddChild(goIcons, sKey);
			// A price shows the icon of its currency when set; a wallet amount is made with its own.
			goIcon.SetActive(eInteraction != UIViewCurrency.WALLET_INTERACTION.ReflectsData || lIcons.Count == (int)eType);
			lIcons.Add(goIcon.AddComponent<UIRenrenorSprite>());
			AddStoreLabel(goIcon, "currency", sKey);
		}
		SetField(pView, "m_vSpriteCurrency", lIcons.ToArray());
		return pView;
	}

	/// <summary>
	/// A toggled part: one "on" object (with a label of that Lokaki key, if given), nothing when off.
	/// </summary>
	private static UIRenrenorToggledObjects CreateStoreBadge(GameObject goParent, string sName, string sLokakiKey)
	{
		GameObject goBadge = AddChild(goParent, sName);
		UIRenrenorToggledObjects pToggle = goBadge.AddComponent<UIRenrenorToggledObjects>();
		GameObject goOn = AddChild(goBadge, sName + "On");
		goOn.SetActive(false);
		if (sLokakiKey != null)
		{
			AddStoreLabel(goOn, "label", sLokakiKey);
		}
		SetField(pToggle, "m_vObjectsOn", new[] { goOn });
		return pToggle;
	}

	private static UIRenrenorLabel AddStoreLabel(GameObject goParent, string sName, string sLokakiKey)
	{
		UIRenrenorLabel pLabel = AddChild(goParent, sName).AddComponent<UIRenrenorLabel>();
		SetField(pLabel, "m_bUseLokakiText", true);
		SetField(pLabel, "m_sLokakiKey", sLokakiKey);
		return pLabel;
	}

	#endregion
}
