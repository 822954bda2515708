// The Host's part of the Unity player (GameScenes, continued): the scenes of the older build and the
// developer's run scene, which the start loads with --scene or the code loads by name.
// "SplashScene" (the older build's first scene): its splash pictures, then the older menus; it holds
// what the older build keeps across its scenes (the device's data, the UI root its popups open under).
// "MainMenuScene" (Application.LoadLevel from the older pause and results screens, and LoadLevelOnClick):
// the content manager of the older menus with its five screens, each a switcher "camera" with its
// content stack, the old store with its items, the character choice and the collectables.
// "GameScene" (the character choice's game scene): the run under the older game screens (missions,
// boosts, HUD, pause, results, store, collectables, tutorial, special floors).
// "RunnerTemplate": the run's scene with LoadLocalXml, which starts a run from the local settings
// files, and the developer's helpers (cheat keys, frame rate, callbacks log, FPS label).
// The older screens' buttons are wired as NGUI wires them: each click runs the button's onClick
// delegates, a behaviour and the name of its (often private) handler; a tab or a popup's button
// calls both the screen's content stack and its manager.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class GameScenes
{
	#region Constants

	public const string SCENE_LEGACY_MENU = "MainMenuScene";
	public const string SCENE_LEGACY_GAME = "GameScene";
	public const string SCENE_LEGACY_SPLASH = "SplashScene";
	public const string SCENE_RUNNER_TEMPLATE = "RunnerTemplate";
	private const string LEGACY_PREFABS = "Legacy/";
	private const int CHARACTER_TOGGLE_GROUP = 1;

	#endregion
	#region Scenes

	private static void RegisterLegacyScenes()
	{
		EngineHost.RegisterScene(SCENE_LEGACY_MENU, BuildLegacyMenuScene);
		EngineHost.RegisterScene(SCENE_LEGACY_GAME, BuildLegacyGameScene);
		EngineHost.RegisterScene(SCENE_LEGACY_SPLASH, BuildLegacySplashScene);
		EngineHost.RegisterScene(SCENE_RUNNER_TEMPLATE, BuildRunnerTemplateScene);
		// A store row's buy button calls its row's Buy (a notes pack is bought from its price); a
		// fact's row opens it.
		AddRowButton<StoreUpgradeItemInfo>("buyButton", "Buy");
		AddRowButton<StoreConsumableItemInfo>("buyButton", "Buy");
		AddRowButton<StoreCoinsItemInfo>("price", "Buy");
		AddRowButton<FactCollectableInfo>(null, "Open");
	}

	/// <summary>
	/// The row prefab's button: its object sButton (the row itself for null) calls the row's sHandler.
	/// </summary>
	private static void AddRowButton<T>(string sButton, string sHandler) where T : MonoBehaviour
	{
		T pRow = LoadLegacyPrefab<T>().GetComponent<T>();
		GameObject goButton = sButton != null ? (GameObject)GetField(pRow, sButton) : pRow.gameObject;
		goButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(pRow, sHandler));
	}

	/// <summary>
	/// Items first: the character choice looks its characters up in the inventory in its Awake.
	/// The character choice plays the run in the older game scene. The main menu's first screen
	/// (options) shows the missions and the sound and music switches.
	/// </summary>
	private static void BuildLegacyMenuScene()
	{
		BuildLegacyStoreItems();

		MenuContentManager pManager = new GameObject("MenuContentManager").AddComponent<MenuContentManager>();
		pManager.connectionTestUrl = s_sServerListUrl;
		pManager.background = new GameObject("Background").AddComponent<ContentController>();

		pManager.mainMenu = CreateLegacyScreen("MainMenu", "Options", "Credits");
		UIMainMenuManager pMainMenu = pManager.mainMenu.AddComponent<UIMainMenuManager>();
		ContentStack pStack = pManager.mainMenu.GetComponent<ContentStack>();
		GameObject goMain = pStack.mainScreen.gameObject;
		AddLegacyButton(goMain, "Play", new EventDelegate(pManager, "ChangeToChooseCharacter"));
		AddLegacyButton(goMain, "Store", new EventDelegate(pManager, "ChangeToStore"));
		AddLegacyButton(goMain, "Collectables", new EventDelegate(pManager, "ChangeToCollectables"));
		AddLegacyButton(goMain, "Options", new EventDelegate(pStack, "ShowFirstScreen"), new EventDelegate(pMainMenu, "ShowFirstScreen"));
		AddLegacyButton(goMain, "Credits", new EventDelegate(pStack, "ShowSecondScreen"), new EventDelegate(pMainMenu, "ShowSecondScreen"));
		AddLegacyButton(goMain, "Quit", new EventDelegate(pMainMenu, "Close"));
		GameObject goOptions = pStack.screens[0].gameObject;
		pMainMenu.missions = AddMissionSlots(goOptions);
		pMainMenu.fxButton = AddSoundButton(goOptions, "Sound", new EventDelegate(pMainMenu, "ToggleSound"));
		pMainMenu.musicButton = AddSoundButton(goOptions, "Music", new EventDelegate(pMainMenu, "ToggleMusic"));
		AddLegacyButton(goOptions, "Back", new EventDelegate(pStack, "Back"));
		AddLegacyButton(pStack.screens[1].gameObject, "Back", new EventDelegate(pStack, "Back"));

		pManager.chooseCharacter = CreateLegacyScreen("ChooseCharacter");
		BuildCharacterChoice(pManager);
		pManager.store = CreateTabbedScreen("Store", "Popup", "Upgrades", "Consumables", "Coins");
		BuildLegacyStore(pManager.store, pManager, "ChangeToMainMenu");
		pManager.collectables = CreateTabbedScreen("Collectables", "Popup", "Facts", "Pictures", "SoundTracks", "Wallpapers");
		BuildLegacyCollectables(pManager.collectables, pManager, "ChangeToMainMenu");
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
		GameObject goMissions = pManager.currentMissions.GetComponent<ContentStack>().mainScreen.gameObject;
		pMissions.totalMissions = AddChild(goMissions, "Total").AddComponent<UILabel>();
		pMissions.missions = AddMissionSlots(goMissions);
		AddLegacyButton(goMissions, "Start", new EventDelegate(pMissions, "OnStartClicked"));
		AddLegacyButton(goMissions, "Tutorial", new EventDelegate(pMissions, "OnTutorialClicked"));
		AddLegacyButton(goMissions, "Story", new EventDelegate(pMissions, "OnStoryClicked"));
		AddLegacyButton(goMissions, "Store", new EventDelegate(pManager, "ChangeToStore"));
		AddLegacyButton(goMissions, "Collectables", new EventDelegate(pManager, "ChangeToCollectables"));
		new GameObject("Story").AddComponent<UIStoryManager>().currentMissionsManager = pMissions;

		pManager.equips = CreateLegacyScreen("Equips");
		BuildLegacyEquips(pManager);

		pManager.inGame = CreateLegacyScreen("HUD");
		BuildLegacyHUD(pManager.inGame);

		pManager.pause = CreateLegacyScreen("Pause");
		UIPauseManager pPause = pManager.pause.AddComponent<UIPauseManager>();
		GameObject goPause = pManager.pause.GetComponent<ContentStack>().mainScreen.gameObject;
		pPause.missions = AddMissionSlots(goPause);
		AddLegacyButton(goPause, "Resume", new EventDelegate(pPause, "Resume"));
		AddLegacyButton(goPause, "Restart", new EventDelegate(pPause, "Restart"));
		AddLegacyButton(goPause, "Quit", new EventDelegate(pPause, "QuitGame"));
		pPause.fxButton = AddSoundButton(goPause, "Sound", new EventDelegate(pPause, "ToggleSound"));
		pPause.musicButton = AddSoundButton(goPause, "Music", new EventDelegate(pPause, "ToggleMusic"));

		pManager.results = CreateLegacyScreen("Results", "Popup");
		BuildLegacyResults(pManager.results);

		pManager.store = CreateTabbedScreen("Store", "Popup", "Upgrades", "Consumables", "Coins");
		BuildLegacyStore(pManager.store, pManager, "Back");
		pManager.collectables = CreateTabbedScreen("Collectables", "Popup", "Facts", "Pictures", "SoundTracks", "Wallpapers");
		BuildLegacyCollectables(pManager.collectables, pManager, "Back");

		pManager.tutorial = CreateLegacyScreen("Tutorial");
		UITutorialManager pTutorial = pManager.tutorial.AddComponent<UITutorialManager>();
		pTutorial.dialog = AddChild(pManager.tutorial, "Dialog").AddComponent<ContentController>();
		pTutorial.text = AddChild(pTutorial.dialog.gameObject, "Text").AddComponent<UILabel>();
		pManager.StartSpecial = CreateLegacyScreen("StartSpecial");
		pManager.FinishSpecial = CreateLegacyScreen("FinishSpecial");
	}

	/// <summary>
	/// The older build's start: what it keeps across its scenes (SceneInitializer keeps the root, as
	/// in the boot scene), then two pictures shown in turn, each fading in, held, faded out (its
	/// fade's end tells it to go), then the older menus.
	/// </summary>
	private static void BuildLegacySplashScene()
	{
		BuildLegacyDevice(true);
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
	/// The run's scene as a developer plays it on its own: what the device keeps, no menu (LoadLocalXml
	/// opens the HUD and starts a normal run), with the debug helpers beside it.
	/// </summary>
	private static void BuildRunnerTemplateScene()
	{
		BuildLegacyDevice(false);
		BuildGameplayScene();
		Object.DestroyImmediate(GameObject.Find("SceneGame"));
		GameObject goDebug = new GameObject("RunnerTemplate");
		goDebug.AddComponent<LoadLocalXml>();
		goDebug.AddComponent<CheatedPowerup>();
		goDebug.AddComponent<FPSDisplay>();
		goDebug.AddComponent<DebugFrameRate>();
		goDebug.AddComponent<DebugUnityCallbacks>();
	}

	/// <summary>
	/// The device's data and the UI root, kept across the scenes by the scene's initializer; the UI
	/// camera NGUI's own under the older screens (bOlderScreens).
	/// </summary>
	private static void BuildLegacyDevice(bool bOlderScreens)
	{
		GameObject goPersistent = new GameObject("Persistent");
		BuildDevice(goPersistent, bOlderScreens);
		SetField(new GameObject("SceneInitializer").AddComponent<SceneInitializer>(), "m_pDontDestroyOnLoad", goPersistent);
	}

	#endregion
	#region Older menus and game

	/// <summary>
	/// A screen of the content manager: the "camera" object that the manager switches to (its
	/// switcher and its stack), and under it the screen named sName, the bottom of the stack, then
	/// the screens its stack shows by index (ShowFirstScreen...), hidden until shown.
	/// </summary>
	private static GameObject CreateLegacyScreen(string sName, params string[] vScreens)
	{
		GameObject goCamera = new GameObject(sName + "Camera");
		ContentController pMain = AddChild(goCamera, sName).AddComponent<ContentController>();
		goCamera.AddComponent<ContentSwitcher>().screen = pMain;
		ContentStack pStack = goCamera.AddComponent<ContentStack>();
		pStack.mainScreen = pMain;
		pStack.screens = AddHiddenScreens(goCamera, vScreens);
		return goCamera;
	}

	/// <summary>
	/// A screen with tabs: a second switcher shows a bar with it (the tabs, their label, Back), which
	/// holds the stack's screens; showing the bar leaves them as they are, hiding it hides them.
	/// </summary>
	private static GameObject CreateTabbedScreen(string sName, params string[] vScreens)
	{
		GameObject goCamera = CreateLegacyScreen(sName);
		ContentController pBar = AddChild(goCamera, "Tabs").AddComponent<ContentController>();
		goCamera.AddComponent<ContentSwitcher>().screen = pBar;
		ContentStack pStack = goCamera.GetComponent<ContentStack>();
		pStack.screens = AddHiddenScreens(pBar.gameObject, vScreens);
		pBar.dontActivate = pStack.screens.Select(c => c.transform).ToArray();
		return goCamera;
	}

	private static ContentController[] AddHiddenScreens(GameObject goParent, string[] vNames)
	{
		ContentController[] vScreens = new ContentController[vNames.Length];
		for (int i = 0; i < vNames.Length; i++)
		{
			vScreens[i] = AddChild(goParent, vNames[i]).AddComponent<ContentController>();
			vScreens[i].gameObject.SetActive(false);
		}
		return vScreens;
	}

	/// <summary>
	/// A button whose click runs its onClick delegates in order.
	/// </summary>
	private static GameObject AddLegacyButton(GameObject goParent, string sName, params EventDelegate[] vOnClick)
	{
		UIButton pButton = AddChild(goParent, sName).AddComponent<UIButton>();
		pButton.onClick.AddRange(vOnClick);
		return pButton.gameObject;
	}

	/// <summary>
	/// A sound or music button: its sprite shows whether that sound is on.
	/// </summary>
	private static UIImageToggleButton AddSoundButton(GameObject goParent, string sName, EventDelegate pOnClick)
	{
		GameObject goButton = AddLegacyButton(goParent, sName, pOnClick);
		goButton.AddComponent<UISprite>();
		UIImageToggleButton pToggle = goButton.AddComponent<UIImageToggleButton>();
		SetField(pToggle, "m_sSpriteOn", sName.ToLowerInvariant() + "_on");
		SetField(pToggle, "m_sSpriteOff", sName.ToLowerInvariant() + "_off");
		return pToggle;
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
	/// The boosts screen: a button for each boost it names (the click handlers' names).
	/// </summary>
	private static void BuildLegacyEquips(GameContentManager pManager)
	{
		UIEquipsManager pEquips = pManager.equips.AddComponent<UIEquipsManager>();
		pEquips.manager = pManager;
		GameObject goPlayer = GameObject.Find(PLAYER_NAME);
		pEquips.powerUpController = goPlayer.GetComponent<PowerUpsController>();
		pEquips.targetHealth = goPlayer.GetComponent<Health>();
		pEquips.targetCharge = goPlayer.GetComponent<Charge>();
		GameObject goEquips = pManager.equips.GetComponent<ContentStack>().mainScreen.gameObject;
		foreach (string sBoost in new[] { "extraLife", "extraChance", "dash", "battery" })
		{
			AddLegacyButton(goEquips, sBoost, new EventDelegate(pEquips, "On" + sBoost + "LabelClicked"));
		}
		// The character choice's four runners (the chosen one is the player's mesh): two more, blank.
		PlayerMesh pMesh = goPlayer.GetComponentInChildren<PlayerMesh>();
		List<PlayerMesh.MeshConfig> lMeshes = new List<PlayerMesh.MeshConfig>(pMesh.meshConfigs);
		lMeshes.Add(CreateMeshConfig(pMesh.gameObject, CharacterName.Char_3));
		lMeshes.Add(CreateMeshConfig(pMesh.gameObject, CharacterName.Char_4));
		pMesh.meshConfigs = lMeshes.ToArray();
	}

	/// <summary>
	/// The HUD screen: the pause button, the completed-mission notice (a bar sliding in and out) and
	/// the distance bar to the next collectable, hidden until one is near (the screen's showing
	/// leaves it so).
	/// </summary>
	private static void BuildLegacyHUD(GameObject goCamera)
	{
		UIHUDManager pHUD = goCamera.AddComponent<UIHUDManager>();
		ContentController pScreen = goCamera.GetComponent<ContentStack>().mainScreen;
		GameObject goHUD = pScreen.gameObject;
		AddLegacyButton(goHUD, "Pause", new EventDelegate(pHUD, "Pause"));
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
		pScreen.dontActivate = new[] { pHUD.distanceToCollectableBar.transform };
	}

	/// <summary>
	/// The results screen: count-ups of the distance and notes (two seconds each), the best distance
	/// with its record tween, the collectables' progress bar (a completed one shows in the stack's
	/// first screen), the mission cards and the buttons.
	/// </summary>
	private static void BuildLegacyResults(GameObject goCamera)
	{
		UIResultsManager pResults = goCamera.AddComponent<UIResultsManager>();
		GameObject goResults = goCamera.GetComponent<ContentStack>().mainScreen.gameObject;
		SetCountUp(pResults.distance, goResults, "Distance");
		SetCountUp(pResults.coins, goResults, "Notes");
		SetCountUp(pResults.totalCoins, goResults, "TotalNotes");
		pResults.bestDistance.label = AddChild(goResults, "BestDistance").AddComponent<UILabel>();
		pResults.bestDistance.tweenTarget = pResults.bestDistance.label.transform;
		pResults.accumulated.progressBar = AddChild(goResults, "Progress").AddComponent<UISprite>();
		pResults.accumulated.icon = AddChild(goResults, "CollectableIcon").AddComponent<UISprite>();
		pResults.accumulated.popUp = AddPlaceholder<CollectablePopUpInfo>(goCamera.transform.Find("Popup").gameObject, "Info");
		pResults.accumulated.resultsManager = goCamera;
		pResults.missions.missions = AddMissionSlots(goResults);
		foreach (string sHandler in new[] { "Skip", "PlayAgain", "Quit", "Rank", "Facebook", "Twitter" })
		{
			AddLegacyButton(goResults, sHandler, new EventDelegate(pResults, sHandler));
		}
	}

	private static void SetCountUp(LabelAnimation pAnimation, GameObject goScreen, string sName)
	{
		pAnimation.label = AddChild(goScreen, sName).AddComponent<UILabel>();
		pAnimation.updateSeconds = 2;
	}

	/// <summary>
	/// The old store's items: an upgrade of three levels, a consumable, a notes pack sold in-app,
	/// and the three characters to buy.
	/// </summary>
	private static void BuildLegacyStoreItems()
	{
		GameObject goItems = new GameObject("Store");
		goItems.AddComponent<Store>();

		AddLegacyItem<UpgradableItem>(goItems, "magnet", "Magnet", "Pulls the notes to you for longer.", "100").MaxLevel = 3;
		AddLegacyItem<ConsumableItem>(goItems, "shield", "Shield", "Takes one hit for you.", "250").MaxQuantity = 5;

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
	/// Four character cards, each the toggle of a group (the first on): a sprite, a background, a
	/// checkmark, a name and the buy marks; a card's change calls its ChoosePlayerN. Back to the menu.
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
		GameObject goScreen = pManager.chooseCharacter.GetComponent<ContentStack>().mainScreen.gameObject;
		for (int i = 0; i < pChoice.players.Length; i++)
		{
			GameObject goCard = AddChild(goScreen, "Player" + i);
			UIToggle pToggle = goCard.AddComponent<UIToggle>();
			pToggle.group = CHARACTER_TOGGLE_GROUP;
			pToggle.value = i == 0;
			pToggle.onChange.Add(new EventDelegate(pChoice, "ChoosePlayer" + i));
			UIChooseCharacterManager.Player pPlayer = new UIChooseCharacterManager.Player();
			pPlayer.playerSprite = AddChild(goCard, "Sprite").AddComponent<UISprite>();
			pPlayer.playerBackground = AddChild(goCard, "Background").AddComponent<UISprite>();
			pPlayer.playerBackground.color = new Color(0.9f, 0.3f + i * 0.15f, 0.2f);
			pPlayer.playerCheckmark = AddChild(goCard, "Checkmark").AddComponent<UISprite>();
			pPlayer.playerName = AddChild(goCard, "Name").AddComponent<UILabel>();
			pPlayer.playerName.text = i == 0 ? "Vinicius" : "Runner " + i;
			pPlayer.buySprites = AddChild(goCard, "Buy");
			pPlayer.selectedSpriteName = "player" + i + "_on";
			pPlayer.unselectedSpriteName = "player" + i + "_off";
			pChoice.players[i] = pPlayer;
		}
		AddLegacyButton(goScreen, "Back", new EventDelegate(pManager, "ChangeToMainMenu"));
	}

	/// <summary>
	/// The store screen: the tabs (each shows its screen and tells the store), Back (sBack of the
	/// content manager, the tabs' first checkbox put back as on Escape), the tab and notes labels; a
	/// row factory per tab (its grid under the tab's screen); the item popup (the stack's first
	/// screen) with Buy and Close.
	/// </summary>
	private static void BuildLegacyStore(GameObject goStore, ContentManager pManager, string sBack)
	{
		UIStoreManager pStore = goStore.AddComponent<UIStoreManager>();
		pStore.fromMenu = pManager is MenuContentManager;
		ContentStack pStack = goStore.GetComponent<ContentStack>();
		GameObject goBar = AddTabButtons(pStack, pStore, pManager, sBack);
		pStore.upgradableItemFactory = CreateStoreFactory<StoreUpgradeItemInfo>(pStack.screens[1]);
		pStore.consumableItemFactory = CreateStoreFactory<StoreConsumableItemInfo>(pStack.screens[2]);
		pStore.coinsItemFactory = CreateStoreFactory<StoreCoinsItemInfo>(pStack.screens[3]);
		pStore.tabLabel = AddChild(goBar, "Tab").AddComponent<UILabel>();
		pStore.coinsLabel = AddChild(goBar, "Notes").AddComponent<UILabel>();
		pStore.checkbox = AddChild(goBar, "FirstTab").AddComponent<UIToggle>();
		// Made by hand: a placeholder would hold a blank store manager of its own.
		GameObject goPopup = pStack.screens[0].gameObject;
		GameObject goInfo = AddChild(goPopup, "Info");
		pStore.popUp = goInfo.AddComponent<StorePopUpInfo>();
		pStore.popUp.manager = pStore;
		pStore.popUp.titleLabel = AddChild(goInfo, "Title").AddComponent<UILabel>();
		pStore.popUp.descriptionLabel = AddChild(goInfo, "Description").AddComponent<UILabel>();
		pStore.popUp.sprite = AddChild(goInfo, "Sprite").AddComponent<UISprite>();
		AddLegacyButton(goPopup, "Buy", new EventDelegate(pStore, "Buy"));
		AddLegacyButton(goPopup, "Close", new EventDelegate(pStack, "Back"), new EventDelegate(pStore, "Back"));
	}

	/// <summary>
	/// The tab bar of a tabbed screen: a button per tab (the stack's screens after its first), which
	/// shows that screen and tells pTabs, and Back (sBack of the content manager, the tabs' first
	/// checkbox put back as on Escape).
	/// </summary>
	private static GameObject AddTabButtons(ContentStack pStack, MonoBehaviour pTabs, ContentManager pManager, string sBack)
	{
		GameObject goBar = pStack.transform.Find("Tabs").gameObject;
		string[] vShow = { "ShowSecondScreen", "ShowThirdScreen", "ShowFourthScreen", "ShowFifthScreen" };
		for (int i = 1; i < pStack.screens.Length; i++)
		{
			AddLegacyButton(goBar, pStack.screens[i].name, new EventDelegate(pStack, vShow[i - 1]), new EventDelegate(pTabs, vShow[i - 1]));
		}
		AddLegacyButton(goBar, "Back", new EventDelegate(pManager, sBack), new EventDelegate(pTabs, "ResetCheckbox"));
		return goBar;
	}

	private static UIStoreManager.StoreItemFactory CreateStoreFactory<T>(ContentController pTab) where T : Component
	{
		UIStoreManager.StoreItemFactory pFactory = new UIStoreManager.StoreItemFactory();
		GameObject goGrid = AddChild(pTab.gameObject, "Grid");
		pFactory.parent = goGrid.transform;
		pFactory.panel = goGrid.AddComponent<UIScrollView>();
		pFactory.grid = goGrid.AddComponent<UIGrid>();
		pFactory.evenPrefab = pFactory.oddPrefab = LoadLegacyPrefab<T>();
		return pFactory;
	}

	/// <summary>
	/// The collectables screen: the tabs (each shows its screen and tells the manager), Back, a
	/// factory per kind (acquired and available rows alike), the tab label, checkbox and the popup
	/// (the stack's first screen, where a fact opens) with Close.
	/// </summary>
	private static void BuildLegacyCollectables(GameObject goCollectables, ContentManager pManager, string sBack)
	{
		UICollectableManager pCollectables = goCollectables.AddComponent<UICollectableManager>();
		ContentStack pStack = goCollectables.GetComponent<ContentStack>();
		GameObject goBar = AddTabButtons(pStack, pCollectables, pManager, sBack);
		pCollectables.factFactory = CreateCollectableFactory<FactCollectableInfo>(pStack.screens[1]);
		pCollectables.pictureFactory = CreateCollectableFactory<CollectableInfo>(pStack.screens[2]);
		pCollectables.soundtrackFactory = CreateCollectableFactory<CollectableInfo>(pStack.screens[3]);
		pCollectables.wallpaperFactory = CreateCollectableFactory<CollectableInfo>(pStack.screens[4]);
		pCollectables.tabLabel = AddChild(goBar, "Tab").AddComponent<UILabel>();
		pCollectables.checkbox = AddChild(goBar, "FirstTab").AddComponent<UIToggle>();
		GameObject goPopup = pStack.screens[0].gameObject;
		pCollectables.popUp = AddPlaceholder<CollectablePopUpInfo>(goPopup, "Info");
		AddLegacyButton(goPopup, "Close", new EventDelegate(pStack, "Back"));
	}

	private static UICollectableManager.ItemFactory CreateCollectableFactory<T>(ContentController pTab) where T : Component
	{
		UICollectableManager.ItemFactory pFactory = new UICollectableManager.ItemFactory();
		GameObject goGrid = AddChild(pTab.gameObject, "Grid");
		pFactory.parent = goGrid.transform;
		pFactory.panel = goGrid.AddComponent<UIScrollView>();
		pFactory.grid = goGrid.AddComponent<UIGrid>();
		pFactory.acquiredPrefab = pFactory.availablePrefab = LoadLegacyPrefab<T>();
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
