// The Host's part of the Unity player (GameScenes, continued): the scenes of the older menus and game and
// the developer's run scene, which the start does not reach but the code loads by name.
// "MainMenuScene" (Application.LoadLevel from the older pause and results screens, and LoadLevelOnClick):
// the content manager of the older menus with its five screens, each a switcher "camera" with its
// content stack, the old store with its items, the character choice and the collectables.
// "GameScene" (the character choice's game scene): the run under the older game screens (missions,
// boosts, HUD, pause, results, store, collectables, tutorial, special floors).
// "SplashScene": the older start's splash pictures, then the older menus.
// "RunnerTemplate": the run's scene with LoadLocalXml, which starts a run from the local settings
// files, and the developer's helpers (cheat keys, frame rate, callbacks log, FPS label).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScenes
{
	#region Constants

	public const string SCENE_LEGACY_MENU = "MainMenuScene";
	public const string SCENE_LEGACY_GAME = "GameScene";
	public const string SCENE_LEGACY_SPLASH = "SplashScene";
	public const string SCENE_RUNNER_TEMPLATE = "RunnerTemplate";
	private const string LEGACY_PREFABS = "Legacy/";

	#endregion
	#region Scenes

	private static void RegisterLegacyScenes()
	{
		EngineHost.RegisterScene(SCENE_LEGACY_MENU, BuildLegacyMenuScene);
		EngineHost.RegisterScene(SCENE_LEGACY_GAME, BuildLegacyGameScene);
		EngineHost.RegisterScene(SCENE_LEGACY_SPLASH, BuildLegacySplashScene);
		EngineHost.RegisterScene(SCENE_RUNNER_TEMPLATE, BuildRunnerTemplateScene);
	}

	/// <summary>
	/// Items first: the character choice looks its characters up in the inventory in its Awake.
	/// The character choice plays the run in the older game scene.
	/// </summary>
	private static void BuildLegacyMenuScene()
	{
		BuildLegacyStoreItems();

		MenuContentManager pManager = new GameObject("MenuContentManager").AddComponent<MenuContentManager>();
		pManager.connectionTestUrl = s_sServerListUrl;
		pManager.background = new GameObject("Background").AddComponent<ContentController>();

		pManager.mainMenu = CreateLegacyScreen("MainMenu", "Options", "Credits");
		UIMainMenuManager pMainMenu = pManager.mainMenu.AddComponent<UIMainMenuManager>();
		pMainMenu.missions = AddMissionSlots(pManager.mainMenu);
		pMainMenu.fxButton = AddChild(pManager.mainMenu, "Sound").AddComponent<UIImageToggleButton>();
		pMainMenu.musicButton = AddChild(pManager.mainMenu, "Music").AddComponent<UIImageToggleButton>();

		pManager.chooseCharacter = CreateLegacyScreen("ChooseCharacter");
		BuildCharacterChoice(pManager);
		pManager.store = CreateLegacyScreen("Store", "Popup", "Upgrades", "Consumables", "Coins");
		BuildLegacyStore(pManager.store, true);
		pManager.collectables = CreateLegacyScreen("Collectables", "Popup", "Facts", "Pictures", "SoundTracks", "Wallpapers");
		BuildLegacyCollectables(pManager.collectables);
		pManager.loading = CreateLegacyScreen("Loading");
	}

	/// <summary>
	/// The run without the new menu, started from the local settings files (LoadLocalXml: the game is
	/// loaded, which shows the missions, and begun, which shows the boosts; their choice closing
	/// shows the HUD), under the older game screens. The store's items too: the equips screen takes
	/// the notes pack from the inventory. The story screen has no place among the manager's screens.
	/// </summary>
	private static void BuildLegacyGameScene()
	{
		BuildGameplayScene();
		Object.DestroyImmediate(GameObject.Find("SceneGame"));
		new GameObject("LoadLocalXml").AddComponent<LoadLocalXml>();
		BuildLegacyStoreItems();

		GameContentManager pManager = new GameObject("GameContentManager").AddComponent<GameContentManager>();
		pManager.background = new GameObject("Background").AddComponent<ContentController>();

		pManager.currentMissions = CreateLegacyScreen("CurrentMissions");
		UICurrentMissionsManager pMissions = pManager.currentMissions.AddComponent<UICurrentMissionsManager>();
		pMissions.contentManager = pManager;
		pMissions.totalMissions = AddChild(pManager.currentMissions, "Total").AddComponent<UILabel>();
		pMissions.missions = AddMissionSlots(pManager.currentMissions);
		new GameObject("Story").AddComponent<UIStoryManager>().currentMissionsManager = pMissions;

		pManager.equips = CreateLegacyScreen("Equips");
		UIEquipsManager pEquips = pManager.equips.AddComponent<UIEquipsManager>();
		pEquips.manager = pManager;
		GameObject goPlayer = GameObject.Find(PLAYER_NAME);
		pEquips.powerUpController = goPlayer.GetComponent<PowerUpsController>();
		pEquips.targetHealth = goPlayer.GetComponent<Health>();
		pEquips.targetCharge = goPlayer.GetComponent<Charge>();
		// The character choice's four runners (the chosen one is the player's mesh): two more, blank.
		PlayerMesh pMesh = goPlayer.GetComponentInChildren<PlayerMesh>();
		List<PlayerMesh.MeshConfig> lMeshes = new List<PlayerMesh.MeshConfig>(pMesh.meshConfigs);
		lMeshes.Add(CreateMeshConfig(pMesh.gameObject, CharacterName.Char_3));
		lMeshes.Add(CreateMeshConfig(pMesh.gameObject, CharacterName.Char_4));
		pMesh.meshConfigs = lMeshes.ToArray();

		pManager.inGame = CreateLegacyScreen("HUD");
		BuildLegacyHUD(pManager.inGame);

		pManager.pause = CreateLegacyScreen("Pause");
		UIPauseManager pPause = pManager.pause.AddComponent<UIPauseManager>();
		pPause.missions = AddMissionSlots(pManager.pause);
		pPause.fxButton = AddChild(pManager.pause, "Sound").AddComponent<UIImageToggleButton>();
		pPause.musicButton = AddChild(pManager.pause, "Music").AddComponent<UIImageToggleButton>();

		pManager.results = CreateLegacyScreen("Results", "Popup");
		BuildLegacyResults(pManager.results);

		pManager.store = CreateLegacyScreen("Store", "Popup", "Upgrades", "Consumables", "Coins");
		BuildLegacyStore(pManager.store, false);
		pManager.collectables = CreateLegacyScreen("Collectables", "Popup", "Facts", "Pictures", "SoundTracks", "Wallpapers");
		BuildLegacyCollectables(pManager.collectables);

		pManager.tutorial = CreateLegacyScreen("Tutorial");
		UITutorialManager pTutorial = pManager.tutorial.AddComponent<UITutorialManager>();
		pTutorial.dialog = AddChild(pManager.tutorial, "Dialog").AddComponent<ContentController>();
		pTutorial.text = AddChild(pTutorial.dialog.gameObject, "Text").AddComponent<UILabel>();
		pManager.StartSpecial = CreateLegacyScreen("StartSpecial");
		pManager.FinishSpecial = CreateLegacyScreen("FinishSpecial");
	}

	/// <summary>
	/// Two pictures shown in turn, each fading in, held, faded out (its fade's end tells it to go),
	/// then the older menus.
	/// </summary>
	private static void BuildLegacySplashScene()
	{
		SplashManager pSplash = new GameObject("SplashManager").AddComponent<SplashManager>();
		pSplash.individualSplashTime = 1.5f;
		pSplash.nextScene = SCENE_LEGACY_MENU;
		pSplash.splashScreens = new GameObject[2];
		for (int i = 0; i < pSplash.splashScreens.Length; i++)
		{
			GameObject goScreen = AddChild(pSplash.gameObject, "Splash" + i);
			goScreen.SetActive(false);
			goScreen.AddComponent<UISprite>().spriteName = "splash" + i;
			TweenAlpha pFade = goScreen.AddComponent<TweenAlpha>();
			pFade.from = 0f;
			pFade.duration = 0.5f;
			EventDelegate.Add(pFade.onFinished, new EventDelegate(goScreen.AddComponent<SplashAnimation>(), "Disable"));
			pSplash.splashScreens[i] = goScreen;
		}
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
	#region Older menus and game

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
	/// A screen's three mission cards (the most missions active at once).
	/// </summary>
	private static List<UIMission> AddMissionSlots(GameObject goScreen)
	{
		List<UIMission> lMissions = new List<UIMission>();
		for (int i = 0; i < MissionManager.MAX_ACTIVE_MISSIONS; i++)
		{
			lMissions.Add(AddPlaceholder<UIMission>(goScreen, "Mission" + i));
		}
		return lMissions;
	}

	/// <summary>
	/// The HUD screen: the completed-mission notice (a bar sliding in and out) and the distance bar
	/// to the next collectable, hidden until one is near.
	/// </summary>
	private static void BuildLegacyHUD(GameObject goHUD)
	{
		UIHUDManager pHUD = goHUD.AddComponent<UIHUDManager>();
		GameObject goNotice = AddChild(goHUD, "MissionCompleted");
		pHUD.missionCompletedBar = goNotice.AddComponent<TweenPosition>();
		pHUD.missionCompletedBar.duration = 0.5f;
		pHUD.missionAcomplished = AddChild(goNotice, "Description").AddComponent<UILabel>();
		pHUD.missionIcon = AddChild(goNotice, "Icon").AddComponent<UISprite>();
		pHUD.timeToRetract = 3f;
		pHUD.distanceToCollectableBar = AddChild(goHUD, "CollectableBar");
		pHUD.distanceToCollectable = AddChild(pHUD.distanceToCollectableBar, "Distance").AddComponent<UILabel>();
		pHUD.collectableIcon = AddChild(pHUD.distanceToCollectableBar, "Icon").AddComponent<UISprite>();
		pHUD.distanceToCollectableBar.SetActive(false);
	}

	/// <summary>
	/// The results screen: count-ups of the distance and notes (two seconds each), the best distance
	/// with its record tween, the collectables' progress bar (a completed one shows in the stack's
	/// first screen) and the mission cards.
	/// </summary>
	private static void BuildLegacyResults(GameObject goResults)
	{
		UIResultsManager pResults = goResults.AddComponent<UIResultsManager>();
		SetCountUp(pResults.distance, goResults, "Distance");
		SetCountUp(pResults.coins, goResults, "Notes");
		SetCountUp(pResults.totalCoins, goResults, "TotalNotes");
		pResults.bestDistance.label = AddChild(goResults, "BestDistance").AddComponent<UILabel>();
		pResults.bestDistance.tweenTarget = pResults.bestDistance.label.transform;
		pResults.accumulated.progressBar = AddChild(goResults, "Progress").AddComponent<UISprite>();
		pResults.accumulated.icon = AddChild(goResults, "CollectableIcon").AddComponent<UISprite>();
		pResults.accumulated.popUp = AddPlaceholder<CollectablePopUpInfo>(goResults.transform.Find("Popup").gameObject, "Info");
		pResults.accumulated.resultsManager = goResults;
		pResults.missions.missions = AddMissionSlots(goResults);
	}

	private static void SetCountUp(LabelAnimation pAnimation, GameObject goScreen, string sName)
	{
		pAnimation.label = AddChild(goScreen, sName).AddComponent<UILabel>();
		pAnimation.updateSeconds = 2;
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
		pChoice.gameSceneName = SCENE_LEGACY_GAME;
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
	private static void BuildLegacyStore(GameObject goStore, bool bFromMenu)
	{
		UIStoreManager pStore = goStore.AddComponent<UIStoreManager>();
		pStore.fromMenu = bFromMenu;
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
