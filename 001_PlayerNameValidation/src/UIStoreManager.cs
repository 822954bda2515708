/*
 * Builds and manages the item store. Each inventory item is cloned from a per-category factory
 * into its own grid, and the store is rebuilt whenever the inventory changes. It tracks the
 * selected tab so a rebuild re-shows the same tab. The fromMenu flag decides whether screen
 * switches go through the menu or the in-game content manager. Selecting an item opens a details
 * popup, and Back returns to the store screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Trigger;

public class UIStoreManager : MonoBehaviour
{
	/// <summary>
	/// Spawns row objects for one category, alternating between two prefabs so neighbouring rows
	/// can differ.
	/// </summary>
	[System.Serializable]
	public class StoreItemFactory
	{
		public GameObject oddPrefab;
		public GameObject evenPrefab;
		public Transform parent;
		public UIScrollView panel;
		public UIGrid grid;
		
		/// <summary>
		/// Never reset, so the alternation continues across store rebuilds.
		/// </summary>
		private int count = 0;
		
		public GameObject Create()
		{
			// Spawns under parent, then resets local scale and position so the grid can lay the
			// clone out.
			GameObject clone = (GameObject) Spawner.Spawn(GetPrefab(), Vector2.zero, Quaternion.identity, parent);
			clone.transform.localScale = Vector3.one;
			clone.transform.localPosition = Vector3.zero;
			clone.name = "Item";
			return clone;
		}
		
		private GameObject GetPrefab()
		{
			// Post-increment, so the first call uses evenPrefab (0 % 2 is 0), the second
			// oddPrefab, and so on.
			return (count++ % 2) != 0 ? oddPrefab : evenPrefab;	
		}
	}
	
	public StoreItemFactory coinsItemFactory;
	public StoreItemFactory upgradableItemFactory;
	public StoreItemFactory consumableItemFactory;
	
	public UILabel tabLabel;
	public UILabel coinsLabel;
	public UIToggle checkbox;
	
	public StorePopUpInfo popUp;
	
	public Item selectedItem;
	
	public bool fromMenu;
	
	private List<StoreItemFactory> factories;
	private List<GameObject> upgrades;
	private List<GameObject> consumables;
	private List<GameObject> coins;
	
	private Item.Category selectedTab;
	
	private MenuContentManager menuContentManager;
	private GameContentManager gameContentManager;
	
	void Awake()
	{
		upgrades = new List<GameObject>();
		consumables = new List<GameObject>();
		coins = new List<GameObject>();
		// Fixed order: coins, upgradable, consumable. It is used only to flag every grid for
		// repositioning.
		factories = new List<UIStoreManager.StoreItemFactory>(){
			coinsItemFactory,
			upgradableItemFactory,
			consumableItemFactory};
		
		// Only one of the two content managers is looked up; the other stays null. Every later
		// screen switch branches on the same flag.
		if (fromMenu)
		{
			menuContentManager = (MenuContentManager) FindObjectOfType(typeof(MenuContentManager));
		}
		else
		{
			gameContentManager = (GameContentManager) FindObjectOfType(typeof(GameContentManager));
		}
			
		Inventory.OnItemsUpdated += OnItemsUpdated;
		Wallet.OnSoftCurrencyUpdated += UpdateCoins;
	}

	void OnDestroy()
	{
		Inventory.OnItemsUpdated -= OnItemsUpdated;
		Wallet.OnSoftCurrencyUpdated -= UpdateCoins;
	}

	void Start()
	{
		PopulateStore();
		factories.ForEach((f) => { f.grid.repositionNow = true; });
		// The store opens on the upgrades tab.
		selectedTab = Item.Category.Upgradable;
		UpdateCoins(Wallet.CurrentSoftCurrency);
	}
	
	void OnCameraChanged(GameObject go)
	{		
		if (gameObject != go)
		{
			return;	
		}
		
		// Each time this object becomes the camera target, the store resets to the upgrades tab.
		ShowSecondScreen();
	}
	
	private void ShowSecondScreen()
	{
		tabLabel.text = "UPGRADES";
		selectedTab = Item.Category.Upgradable;
		upgradableItemFactory.panel.ResetPosition();
	}
	
	private void ShowThirdScreen()
	{
		tabLabel.text = "CONSUMABLES";
		selectedTab = Item.Category.Consumable;
		consumableItemFactory.panel.ResetPosition();
	}
	
	private void ShowFourthScreen()
	{
		tabLabel.text = "COINS";
		selectedTab = Item.Category.Coins;
		coinsItemFactory.panel.ResetPosition();
	}
	
	private void UpdateCoins(int coins)
	{
		coinsLabel.text = coins.ToString();	
	}
	
	public void ShowPopup(Item item)
	{
		selectedItem = item;
		// A null item clears the selection and does nothing else.
		if (selectedItem == null)	
		{
			return;	
		}
		
		popUp.Item = selectedItem;
		// Pushes the popup onto the stack before switching, so the store screen stays underneath
		// it.
		GetComponent<ContentStack>().ShowFirstScreenAccumulative();
		
		if (fromMenu)
		{
			menuContentManager.SetScreen("Popup", GetComponent<ContentStack>());
		}
		else
		{
			gameContentManager.SetScreen("Popup", GetComponent<ContentStack>());
		}
	}
	
	private void Buy()
	{
		Store.Status status = Store.BuyItem(selectedItem);
	}
	
	private void Back()
	{
		// Clears the selection before returning to the store screen.
		selectedItem = null;
		if (fromMenu)
		{
			menuContentManager.SetScreen("Store", null);
		}
		else
		{
			gameContentManager.SetScreen("Store", null);
		}
	}
	
	public void ResetCheckbox()
	{
		checkbox.value = true;	
	}
	
	/// <summary>
	/// Destroys every clone made by the previous populate and empties the tracking lists, so a
	/// rebuild never leaves duplicate rows.
	/// </summary>
	private void Clear()
	{
		foreach (GameObject upgrade in upgrades)
		{
			Spawner.Destroy(upgrade);	
		}
		
		foreach (GameObject consumable in consumables)
		{
			Spawner.Destroy(consumable);	
		}
		
		foreach (GameObject coin in coins)
		{
			Spawner.Destroy(coin);	
		}
		
		upgrades.Clear();
		consumables.Clear();
		coins.Clear();
	}
	
	private void OnItemsUpdated()
	{
		PopulateStore ();
		// Replays the current tab's screen method by message so its label and scroll position are
		// restored after the rebuild. An unknown tab returns before the grids are repositioned.
		switch (selectedTab)
		{
		case Item.Category.Upgradable:
			SendMessage("ShowSecondScreen");
			break;
		case Item.Category.Consumable:
			SendMessage("ShowThirdScreen");
			break;
		case Item.Category.Coins:
			SendMessage("ShowFourthScreen");
			break;
		default:
			return;
		}
		factories.ForEach((f) => { f.grid.repositionNow = true; });
	}
	
	private void PopulateStore()
	{
		Clear();
		
		// One row is created per inventory item, in inventory order. Items of any other category
		// are skipped.
		foreach (Item item in Inventory.Items)
		{
			CreateItem(item);
		}
		
		factories.ForEach((f) => { f.grid.repositionNow = true; });
	}
	
	private void CreateItem(Item item)
	{
		
		switch (item.Type)
		{
		case Item.Category.Upgradable:
			CreateUpgradableItem(item);
			break;
		case Item.Category.Consumable:
			CreateConsumableItem(item);
			break;
		case Item.Category.Coins:
			CreateCoinsItem(item);
			break;
		default:
			return;
		}
	}
	
	private void CreateUpgradableItem(Item item)
	{
		GameObject clone = upgradableItemFactory.Create();
		StoreUpgradeItemInfo info = clone.GetComponent<StoreUpgradeItemInfo>();
		info.Store = this;
		info.Item = item;
		// If the item has a "Handler" child carrying an InAppItem, the row's currency object is
		// destroyed.
		Transform transform = item.transform.FindChild("Handler");
		if (transform && transform.GetComponent<InAppItem>())
		{
			Spawner.Destroy(info.currency);
		}
		// New rows start inactive.
		clone.SetActive(false);
		upgrades.Add(clone);
		
	}
	
	private void CreateConsumableItem(Item item)
	{
		GameObject clone = consumableItemFactory.Create();
		StoreConsumableItemInfo info = clone.GetComponent<StoreConsumableItemInfo>();
		info.Store = this;
		info.Item = item;
		Transform transform = item.transform.FindChild("Handler");
		if (transform && transform.GetComponent<InAppItem>())
		{
			Spawner.Destroy(info.currency);
		}
		clone.SetActive(false);
		consumables.Add(clone);
	}
	
	private void CreateCoinsItem(Item item)
	{
		GameObject clone = coinsItemFactory.Create();
		StoreCoinsItemInfo info = clone.GetComponent<StoreCoinsItemInfo>();
		info.Store = this;
		info.Item = item;
		Transform transform = item.transform.FindChild("Handler");
		if (transform && transform.GetComponent<InAppItem>())
		{
			Spawner.Destroy(info.currency);
		}
		clone.SetActive(false);
		coins.Add(clone);
	}
}
