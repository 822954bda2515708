// The Host's part of the Unity player (GameScenes, continued): the scenes of the older menus and the
// developer's run scene, which the start does not reach but the code loads by name.
// "MainMenuScene" (Application.LoadLevel from the older pause and results screens, and LoadLevelOnClick):
// the content manager of the older menus with its five screens, each a switcher "camera" with its
// content stack, the old store with its items, the character choice and the collectables.
// "RunnerTemplate": the run's scene with LoadLocalXml, which starts a run from the local settings
// files, and the developer's helpers (cheat keys, frame rate, callbacks log, FPS label).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScenes
{
	#region Constants

	public const string SCENE_LEGACY_MENU = "MainMenuScene";
	public const string SCENE_RUNNER_TEMPLATE = "RunnerTemplate";
	private const string LEGACY_PREFABS = "Legacy/";

	#endregion
	#region Scenes

	private static void RegisterLegacyScenes()
	{
		EngineHost.RegisterScene(SCENE_LEGACY_MENU, BuildLegacyMenuScene);
		EngineHost.RegisterScene(SCENE_RUNNER_TEMPLATE, BuildRunnerTemplateScene);
	}

	/// <summary>
	/// Items first: the character choice looks its characters up in the inventory in its Awake.
	/// The character choice plays the run in the Gameplay scene.
	/// </summary>
	private static void BuildLegacyMenuScene()
	{
		BuildLegacyStoreItems();

		MenuContentManager pManager = new GameObject("MenuContentManager").AddComponent<MenuContentManager>();
		pManager.connectionTestUrl = s_sServerListUrl;
		pManager.background = new GameObject("Background").AddComponent<ContentController>();

		pManager.mainMenu = CreateLegacyScreen("MainMenu", "Options", "Credits");
		UIMainMenuManager pMainMenu = pManager.mainMenu.AddComponent<UIMainMenuManager>();
		pMainMenu.missions = new List<UIMission>();
		for (int i = 0; i < 3; i++)
		{
			pMainMenu.missions.Add(AddPlaceholder<UIMission>(pManager.mainMenu, "Mission" + i));
		}
		pMainMenu.fxButton = AddChild(pManager.mainMenu, "Sound").AddComponent<UIImageToggleButton>();
		pMainMenu.musicButton = AddChild(pManager.mainMenu, "Music").AddComponent<UIImageToggleButton>();

		pManager.chooseCharacter = CreateLegacyScreen("ChooseCharacter");
		BuildCharacterChoice(pManager);
		pManager.store = CreateLegacyScreen("Store", "Popup", "Upgrades", "Consumables", "Coins");
		BuildLegacyStore(pManager.store);
		pManager.collectables = CreateLegacyScreen("Collectables", "Popup", "Facts", "Pictures", "SoundTracks", "Wallpapers");
		BuildLegacyCollectables(pManager.collectables);
		pManager.loading = CreateLegacyScreen("Loading");
	}

	/// <summary>
	/// The run's scene as a developer plays it on its own: no menu (LoadLocalXml opens the HUD and
	/// starts a normal run), with the debug helpers beside it.
	/// </summary>
	private static void BuildRunnerTemplateScene()
	{
		BuildGameplayScene();
		Object.DestroyImmediate(GameObject.Find("SceneGame"));
		GameObject goDebug = new GameObject("RunnerTemplate");
		goDebug.AddComponent<LoadLocalXml>();
		goDebug.AddComponent<CheatedPowerup>();
		goDebug.AddComponent<FPSDisplay>();
		goDebug.AddComponent<DebugFrameRate>();
		goDebug.AddComponent<DebugUnityCallbacks>();
	}

	#endregion
	#region Older menus

	/// <summary>
	/// A screen of the content manager: the "camera" object that the manager switches to (its
	/// switcher and its stack), and under it the screen named sName, the bottom of the stack, then
	/// the screens its stack shows by index (ShowFirstScreen...).
	/// </summary>
	private static GameObject CreateLegacyScreen(string sName, params string[] vScreens)
	{
		GameObject goCamera = new GameObject(sName + "Camera");
		ContentController pMain = AddChild(goCamera, sName).AddComponent<ContentController>();
		goCamera.AddComponent<ContentSwitcher>().screen = pMain;
		ContentStack pStack = goCamera.AddComponent<ContentStack>();
		pStack.mainScreen = pMain;
		List<ContentController> lScreens = new List<ContentController>();
		foreach (string sScreen in vScreens)
		{
			lScreens.Add(AddChild(goCamera, sScreen).AddComponent<ContentController>());
		}
		pStack.screens = lScreens.ToArray();
		return goCamera;
	}

	/// <summary>
	/// The old store's items: an upgrade, a consumable, a coin pack sold in-app, and the three
	/// characters to buy.
	/// </summary>
	private static void BuildLegacyStoreItems()
	{
		GameObject goItems = new GameObject("Store");
		goItems.AddComponent<Store>();

		UpgradableItem pMagnet = AddLegacyItem<UpgradableItem>(goItems, "magnet", "Magnet", "Pulls the notes to you for longer.", "100");
		pMagnet.MaxLevel = 3;
		AddLegacyItem<ConsumableItem>(goItems, "shield", "Shield", "Takes one hit for you.", "50").MaxQuantity = 5;

		CoinsItem pPack = AddLegacyItem<CoinsItem>(goItems, "pack001", "Notes Pack", "1,000 notes.", "$0.99");
		InAppItem pInApp = AddChild(pPack.gameObject, "Handler").AddComponent<InAppItem>();
		pInApp.Parent = pPack;
		pPack.handler = pInApp;

		for (int i = 1; i <= 3; i++)
		{
			AddLegacyItem<PermanentItem>(goItems, "player" + i, "Runner " + i, "A runner to play with.", (i * 1000).ToString());
		}
	}

	private static T AddLegacyItem<T>(GameObject goParent, string sId, string sTitle, string sDescription, string sPrice) where T : Item
	{
		T pItem = AddChild(goParent, sId).AddComponent<T>();
		pItem.Title = sTitle;
		pItem.Description = sDescription;
		pItem.Price = sPrice;
		pItem.SpriteName = sId;
		return pItem;
	}

	/// <summary>
	/// Four character cards: a sprite, a background, a checkmark under its toggle, a name and the
	/// buy marks.
	/// </summary>
	private static void BuildCharacterChoice(MenuContentManager pManager)
	{
		UIChooseCharacterManager pChoice = pManager.chooseCharacter.AddComponent<UIChooseCharacterManager>();
		pChoice.manager = pManager;
		pChoice.gameSceneName = ScenePreload.SCENE_GAMEPLAY;
		pChoice.selectedColor = Color.white;
		pChoice.unselectedColor = new Color(0.5f, 0.5f, 0.5f);
		pChoice.notPurchasedTextColor = Color.black;
		pChoice.players = new UIChooseCharacterManager.Player[4];
		for (int i = 0; i < pChoice.players.Length; i++)
		{
			GameObject goCard = AddChild(pManager.chooseCharacter, "Player" + i);
			UIChooseCharacterManager.Player pPlayer = new UIChooseCharacterManager.Player();
			pPlayer.playerSprite = AddChild(goCard, "Sprite").AddComponent<UISprite>();
			pPlayer.playerBackground = AddChild(goCard, "Background").AddComponent<UISprite>();
			pPlayer.playerBackground.color = new Color(0.9f, 0.3f + i * 0.15f, 0.2f);
			GameObject goToggle = AddChild(goCard, "Toggle");
			goToggle.AddComponent<UIToggle>();
			pPlayer.playerCheckmark = AddChild(goToggle, "Checkmark").AddComponent<UISprite>();
			pPlayer.playerName = AddChild(goCard, "Name").AddComponent<UILabel>();
			pPlayer.playerName.text = i == 0 ? "Vinicius" : "Runner " + i;
			pPlayer.buySprites = AddChild(goCard, "Buy");
			pPlayer.selectedSpriteName = "player" + i + "_on";
			pPlayer.unselectedSpriteName = "player" + i + "_off";
			pChoice.players[i] = pPlayer;
		}
	}

	/// <summary>
	/// The store screen: a row factory per tab (its grid under the tab's screen), the tab and coins
	/// labels, the tabs' first checkbox and the item popup (the stack's first screen).
	/// </summary>
	private static void BuildLegacyStore(GameObject goStore)
	{
		UIStoreManager pStore = goStore.AddComponent<UIStoreManager>();
		pStore.fromMenu = true;
		pStore.upgradableItemFactory = CreateStoreFactory<StoreUpgradeItemInfo>(goStore, "Upgrades");
		pStore.consumableItemFactory = CreateStoreFactory<StoreConsumableItemInfo>(goStore, "Consumables");
		pStore.coinsItemFactory = CreateStoreFactory<StoreCoinsItemInfo>(goStore, "Coins");
		pStore.tabLabel = AddChild(goStore, "Tab").AddComponent<UILabel>();
		pStore.coinsLabel = AddChild(goStore, "Notes").AddComponent<UILabel>();
		pStore.checkbox = AddChild(goStore, "FirstTab").AddComponent<UIToggle>();
		// Made by hand: a placeholder would hold a blank store manager of its own.
		GameObject goInfo = AddChild(goStore.transform.Find("Popup").gameObject, "Info");
		pStore.popUp = goInfo.AddComponent<StorePopUpInfo>();
		pStore.popUp.manager = pStore;
		pStore.popUp.titleLabel = AddChild(goInfo, "Title").AddComponent<UILabel>();
		pStore.popUp.descriptionLabel = AddChild(goInfo, "Description").AddComponent<UILabel>();
		pStore.popUp.sprite = AddChild(goInfo, "Sprite").AddComponent<UISprite>();
	}

	private static UIStoreManager.StoreItemFactory CreateStoreFactory<T>(GameObject goStore, string sTab) where T : Component
	{
		UIStoreManager.StoreItemFactory pFactory = new UIStoreManager.StoreItemFactory();
		GameObject goGrid = AddChild(goStore.transform.Find(sTab).gameObject, "Grid");
		pFactory.parent = goGrid.transform;
		pFactory.panel = goGrid.AddComponent<UIScrollView>();
		pFactory.grid = goGrid.AddComponent<UIGrid>();
		pFactory.evenPrefab = pFactory.oddPrefab = LoadLegacyPrefab<T>();
		return pFactory;
	}

	/// <summary>
	/// The collectables screen: a factory per kind (acquired and available rows alike), the tab
	/// label, checkbox and the fact popup.
	/// </summary>
	private static void BuildLegacyCollectables(GameObject goCollectables)
	{
		UICollectableManager pCollectables = goCollectables.AddComponent<UICollectableManager>();
		pCollectables.factFactory = CreateCollectableFactory(goCollectables, "Facts");
		pCollectables.pictureFactory = CreateCollectableFactory(goCollectables, "Pictures");
		pCollectables.soundtrackFactory = CreateCollectableFactory(goCollectables, "SoundTracks");
		pCollectables.wallpaperFactory = CreateCollectableFactory(goCollectables, "Wallpapers");
		pCollectables.tabLabel = AddChild(goCollectables, "Tab").AddComponent<UILabel>();
		pCollectables.checkbox = AddChild(goCollectables, "FirstTab").AddComponent<UIToggle>();
		pCollectables.popUp = AddPlaceholder<CollectablePopUpInfo>(goCollectables.transform.Find("Popup").gameObject, "Info");
	}

	private static UICollectableManager.ItemFactory CreateCollectableFactory(GameObject goCollectables, string sTab)
	{
		UICollectableManager.ItemFactory pFactory = new UICollectableManager.ItemFactory();
		GameObject goGrid = AddChild(goCollectables.transform.Find(sTab).gameObject, "Grid");
		pFactory.parent = goGrid.transform;
		pFactory.panel = goGrid.AddComponent<UIScrollView>();
		pFactory.grid = goGrid.AddComponent<UIGrid>();
		pFactory.acquiredPrefab = pFactory.availablePrefab = LoadLegacyPrefab<CollectableInfo>();
		return pFactory;
	}

	/// <summary>
	/// The engine's blank placeholder of a prefab carrying T (a child for each of its serialized
	/// references), kept so every scene load uses the same prefab.
	/// </summary>
	private static GameObject LoadLegacyPrefab<T>() where T : Component
	{
		string sPath = LEGACY_PREFABS + typeof(T).Name;
		GameObject goPrefab = Resources.Load<GameObject>(sPath);
		EngineHost.RegisterResource(sPath, goPrefab);
		return goPrefab;
	}

	private static T AddPlaceholder<T>(GameObject goParent, string sName) where T : Component
	{
		GameObject goCopy = Object.Instantiate(LoadLegacyPrefab<T>(), goParent.transform);
		goCopy.name = sName;
		return goCopy.GetComponent<T>();
	}

	#endregion
}
