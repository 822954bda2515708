// The Host's part of the Unity player for the menu jobs: the prefab content of the reward and
// notification centers, the main menu's ranking, the mission lists (main menu, pause, results), the
// collectables, the settings and their language and credits popups that a blank placeholder cannot
// make (list item prefabs, nested views, the buttons' wiring, the titles), and the node that asks the
// server for the player's messages and rewards, in the start tree and the asset refresh tree.
using System;
using System.Collections.Generic;
using System.Reflection;
using Solmevio.Spawnpool;
using UnityEngine;

public static partial class GameScenes
{
	private const int RANKING_TAB_GROUP = 7;
	private const int REWARD_ITEMS_SHOWN = 3;

	/// <summary>
	/// Registers the menu popups' prefabs (called once from Setup, after the trees and panels).
	/// </summary>
	private static void RegisterMenuPrefabs()
	{
		AddInboxNode("SceneInitializer");
		AddInboxNode("Store Initialization Coroutine Tree");

		RegisterRewardCenter();
		RegisterNotificationCenter();
		RegisterRanking();
		RegisterCollectables();
		RegisterSettings();
		RegisterMissions();
	}

	/// <summary>
	/// The request for the player's notifications and rewards, last in that tree's sequence.
	/// </summary>
	private static void AddInboxNode(string sTree)
	{
		GameObject goTree = Resources.Load<GameObject>(TREES_PATH + sTree);
		AddNode<RequestPlayerInboxNode>(goTree.transform.Find("Sequence"));
	}

	#region Reward and notification centers

	/// <summary>
	/// A reward card: title, description, time left, a Collect button, and item slots each showing
	/// a currency amount or a power-up.
	/// </summary>
	private static void RegisterRewardCenter()
	{
		RewardCenterPopup pPopup = LoadPanelPlaceholder<RewardCenterPopup>(UIPopupManager.RESOURCE_PATH);
		AddMenuCaption(pPopup, "UI_REWARDS");

		UIViewGameRewardData pCard = LoadMenuItem<UIViewGameRewardData>();
		SetField(pCard, "m_iMaxRewardAmount", REWARD_ITEMS_SHOWN);
		// Collect is part of the available state; the collected state shows a check mark.
		WireMenuButton(GetField(pCard, "m_buttonCollect"), pCard, "OnClickCollect", "UI_COLLECT");
		((Component)GetField(pCard, "m_buttonCollect")).transform.SetParent((Transform)GetField(pCard, "m_tContentAvailable"), false);
		AddChild(((Transform)GetField(pCard, "m_tContentCollected")).gameObject, "check").AddComponent<UISprite>();
		UIViewGameRewardDataItem pSlot = FillMenuView((UIViewGameRewardDataItem)GetField(pCard, "m_pSampleRewardItemView"));
		FillMenuView((Component)GetField(pSlot, "m_pUICurrencyView"));
		FillMenuView((Component)GetField(pSlot, "m_pPowerupItemView"));
		SetMenuPoolPrefab(GetField(pPopup, "m_poolRewardItem"), pCard);
	}

	/// <summary>
	/// A message: date, title, description (tap "More" for all of it), the new mark and the action
	/// button with the message's caption.
	/// </summary>
	private static void RegisterNotificationCenter()
	{
		NotificationCenterPopup pPopup = LoadPanelPlaceholder<NotificationCenterPopup>(UIPopupManager.RESOURCE_PATH);
		SetLokakiText(GetField(pPopup, "m_labelTitle"), "UI_MESSAGES");

		UIViewNotificationItem pItem = LoadMenuItem<UIViewNotificationItem>();
		WireMenuButton(GetField(pItem, "m_buttonAction"), pItem, "OnClickAction", null);
		SetMenuPoolPrefab(GetField(pPopup, "m_poolMessageItem"), pItem);
	}

	#endregion
	#region Ranking

	/// <summary>
	/// The main menu's ranking: friends and global tabs, and a list of player rows (name, rank,
	/// best distance, country) between a top and a bottom marker.
	/// </summary>
	private static void RegisterRanking()
	{
		MainMenuWindow pMenu = LoadPanelPlaceholder<MainMenuWindow>(UIWindowManager.RESOURCE_PATH);
		UIViewRanking pRanking = LoadMenuItem<UIViewRanking>();
		pRanking.transform.SetParent(pMenu.transform, false);

		UIRenrenorTabManager pTabs = (UIRenrenorTabManager)GetField(pRanking, "m_tabManager");
		UIToggle[] vTabs = new UIToggle[2];
		string[] vTabNames = { "friends", "global" };
		for (int i = 0; i < vTabs.Length; i++)
		{
			vTabs[i] = AddChild(pTabs.gameObject, vTabNames[i]).AddComponent<UIToggle>();
			vTabs[i].group = RANKING_TAB_GROUP;
		}
		SetField(pTabs, "m_vTabs", vTabs);

		UIViewProfileData pRow = LoadMenuItem<UIViewProfileData>();
		pRow.gameObject.AddComponent<UIWidget>();
		AddCountryName(GetField(pRow, "m_pCountryDataView"));
		SetMenuPoolPrefab(GetField(pRanking, "m_poolProfileData"), pRow);
		AddFriendDistanceBar(pRow);
	}

	/// <summary>
	/// The HUD's friends bar: the friends' rows, as the ranking shows them, placed along a bar by
	/// their best runs around the runner's pivot; its content hides while there are none.
	/// </summary>
	private static void AddFriendDistanceBar(UIViewProfileData pRow)
	{
		GameplayHUDWindow pHud = LoadPanelPlaceholder<GameplayHUDWindow>(UIWindowManager.RESOURCE_PATH);
		UIFriendDistanceCompare pBar = AddChild(pHud.gameObject, "friends").AddComponent<UIFriendDistanceCompare>();
		GameObject goContainer = AddChild(pBar.gameObject, "m_pContainer");
		SetField(pBar, "m_pContainer", goContainer.AddComponent<UIWidget>());
		SetField(pBar, "m_tFriendsParent", AddChild(goContainer, "m_tFriendsParent").transform);
		FillMenuView(pBar);
		SetMenuPoolPrefab(GetField(pBar, "m_poolProfileDataView"), pRow);
	}

	#endregion
	#region Missions

	/// <summary>
	/// The active missions on the main menu and the pause and results popups: each card shows its
	/// title, description, progress and first reward, and a Collect button once completed.
	/// </summary>
	private static void RegisterMissions()
	{
		AddMissionList(LoadPanelPlaceholder<MainMenuWindow>(UIWindowManager.RESOURCE_PATH));
		AddMissionList(LoadPanelPlaceholder<PausePopup>(UIPopupManager.RESOURCE_PATH));
		AddMissionList(LoadPanelPlaceholder<ResultsNormalPopup>(UIPopupManager.RESOURCE_PATH));
	}

	private static void AddMissionList(UIRenrenorPanel pPanel)
	{
		GameObject goList = AddChild(pPanel.gameObject, "missions");
		UIViewMissionList pList = goList.AddComponent<UIViewMissionList>();
		AddMenuCaption(pList, "UI_MISSIONS");
		SetField(pList, "m_gridMissions", AddChild(goList, "grid").AddComponent<UIGrid>());

		UIViewMission pCard = FillMenuView(AddChild(goList, "sample").AddComponent<UIViewMission>());
		UIRenrenorButton pCollect = AddChild(((Transform)GetField(pCard, "m_tCollectable")).gameObject, "collect").AddComponent<UIRenrenorButton>();
		WireMenuButton(pCollect, pCard, "OnClickCollect", "UI_COLLECT");
		UIViewGameRewardDataItem pReward = (UIViewGameRewardDataItem)GetField(pCard, "m_pViewRewardDataItem");
		FillMenuView((Component)GetField(FillMenuView(pReward), "m_pUICurrencyView"));

		// The card's content shows only while it has a mission (none after the last is collected).
		GameObject goContent = AddChild(pCard.gameObject, "content");
		GameObject goToggle = ((Component)GetField(pCard, "m_pToggleAvailable")).gameObject;
		foreach (Transform tChild in new List<Transform>(pCard.GetComponentsInChildren<Transform>(true)))
		{
			if (tChild.parent == pCard.transform && tChild.gameObject != goContent && tChild.gameObject != goToggle)
			{
				tChild.SetParent(goContent.transform, false);
			}
		}
		SetField(GetField(pCard, "m_pToggleAvailable"), "m_vObjectsOn", new[] { goContent });
		SetField(pList, "m_pSampleMissionView", pCard);
	}

	#endregion
	#region Collectables

	/// <summary>
	/// A collectable's card in the list (title, description, lock icon; the icon's button opens its
	/// card when unlocked), the list's two tabs, and the info card's title.
	/// </summary>
	private static void RegisterCollectables()
	{
		CollectablesListPopup pList = LoadPanelPlaceholder<CollectablesListPopup>(UIPopupManager.RESOURCE_PATH);
		AddMenuCaption(pList, "UI_COLLECTABLES");
		UIViewCollectable pCard = LoadMenuItem<UIViewCollectable>();
		WireMenuButton(GetField(pCard, "m_pButton"), pCard, "OnClickIcon", null);
		SetMenuPoolPrefab(GetField(pList, "m_pCollectablePool"), pCard);
		// The tabs: the pictures and the wallpapers.
		((UIRenrenorButton)GetField(pList, "m_pArtsButton")).onClick.Add(new EventDelegate(pList, "OnArtsButtonClicked"));
		((UIRenrenorButton)GetField(pList, "m_pWallpapersButton")).onClick.Add(new EventDelegate(pList, "OnWallpapersButtonClicked"));
	}

	#endregion
	#region Settings

	/// <summary>
	/// The settings' section captions and country view, the language options, and the credits.
	/// </summary>
	private static void RegisterSettings()
	{
		SettingsPopup pSettings = LoadPanelPlaceholder<SettingsPopup>(UIPopupManager.RESOURCE_PATH);
		AddMenuCaption(pSettings, "UI_SETTINGS");
		foreach (string sCaption in new[] { "UI_MUSIC", "UI_SOUND", "UI_LANGUAGE", "UI_REGION", "UI_NAME", "UI_CREDITS" })
		{
			AddMenuCaption(pSettings, sCaption, sCaption.Substring(3).ToLowerInvariant());
		}
		AddCountryName(GetField(pSettings, "m_pCountryView"));

		SelectLanguagePopup pLanguages = LoadPanelPlaceholder<SelectLanguagePopup>(UIPopupManager.RESOURCE_PATH);
		AddMenuCaption(pLanguages, "UI_LANGUAGE");
		UIViewLanguageOption pOption = LoadMenuItem<UIViewLanguageOption>();
		pOption.gameObject.AddComponent<UISprite>();
		SetMenuPoolPrefab(GetField(pLanguages, "m_poolOptions"), pOption);

		// The credits roll: the title and the team, scrolling up.
		CreditsPopup pCredits = LoadPanelPlaceholder<CreditsPopup>(UIPopupManager.RESOURCE_PATH);
		SetField(pCredits, "m_fSpeed", 40f);
		GameObject goTable = ((Component)GetField(pCredits, "m_pUITable")).gameObject;
		SetLokakiText(AddChild(goTable, "title").AddComponent<UIRenrenorLabel>(), "UI_CREDITS");
		AddChild(goTable, "team").AddComponent<UILabel>().text = "Game design, art, code and music by the game team";
	}

	#endregion
	#region Helpers

	/// <summary>
	/// The blank placeholder of a list item or view prefab ("Prefabs/" + its type's name).
	/// </summary>
	private static T LoadMenuItem<T>() where T : Component
	{
		return Resources.Load<GameObject>("Prefabs/" + typeof(T).Name).GetComponent<T>();
	}

	/// <summary>
	/// A country view that shows the country's name.
	/// </summary>
	private static void AddCountryName(object pView)
	{
		SetField(pView, "m_labelName", AddChild(((Component)pView).gameObject, "m_labelName").AddComponent<UIRenrenorLabel>());
	}

	private static void SetMenuPoolPrefab(object pPool, Component pPrefab)
	{
		SetField((SpawnPool)pPool, "m_Prefab", pPrefab.gameObject);
	}

	/// <summary>
	/// A label showing that Lokaki key's text in the current language, under the panel.
	/// </summary>
	private static void AddMenuCaption(Component pPanel, string sKey, string sName = "title")
	{
		SetLokakiText(AddChild(pPanel.gameObject, sName).AddComponent<UIRenrenorLabel>(), sKey);
	}

	/// <summary>
	/// The button's click calls the target's method, as wired in the inspector; a Lokaki key gives
	/// the button a caption.
	/// </summary>
	private static void WireMenuButton(object pButton, MonoBehaviour pTarget, string sMethod, string sCaptionKey)
	{
		UIRenrenorButton pRenrenorButton = (UIRenrenorButton)pButton;
		pRenrenorButton.onClick.Add(new EventDelegate(pTarget, sMethod));
		UIRenrenorLabel pCaption = AddChild(pRenrenorButton.gameObject, "caption").AddComponent<UIRenrenorLabel>();
		SetField(pRenrenorButton, "m_pTextLabel", pCaption);
		if (sCaptionKey != null)
		{
			SetLokakiText(pCaption, sCaptionKey);
		}
	}

	/// <summary>
	/// What the engine's blank placeholder does for a prefab's root, for a view nested in one: each
	/// empty serialized GameObject or Component field gets a blank child object of its type.
	/// </summary>
	private static T FillMenuView<T>(T pView) where T : Component
	{
		for (Type pType = pView.GetType(); pType != null && pType != typeof(MonoBehaviour); pType = pType.BaseType)
		{
			foreach (FieldInfo pField in pType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type pFieldType = pField.FieldType;
				bool bObject = pFieldType == typeof(GameObject);
				bool bComponent = typeof(Component).IsAssignableFrom(pFieldType) && !pFieldType.IsAbstract;
				bool bSerialized = (pField.IsPublic || pField.GetCustomAttribute<SerializeField>() != null) && (pField.Attributes & FieldAttributes.NotSerialized) == 0;
				if (!bSerialized || (!bObject && !bComponent) || pField.GetValue(pView) as UnityEngine.Object != null)
				{
					continue;
				}
				GameObject goChild = AddChild(pView.gameObject, pField.Name);
				pField.SetValue(pView, bObject ? (object)goChild : goChild.AddComponent(pFieldType));
			}
		}
		return pView;
	}

	#endregion
}
