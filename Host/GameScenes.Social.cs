// The Host's part of the Unity player (GameScenes, continued): the boot scene's social and device
// services. RenrenorDirect gets the Facebook service, the GameAnalytics back-end and the push
// messages as children; the persistent root the analytics router and the log keeper; the session
// tracker is a root of its own; with --download, the "GameDataDownloader" object makes the settings
// files come from the server. PrintAnalytics is the Host's view of what the analytics back-ends got.
using System.Collections.Generic;
using System.Text;
using GameAnalyticsSDK;
using Solmevio.Exceptions;
using Solmevio.Social.Facebook;
using UnityEngine;

public static partial class GameScenes
{
	#region Boot services

	/// <summary>
	/// Set before Setup: the boot scene then holds the object GameDataDownloader looks for, and the
	/// settings files are downloaded from the server stand-in (and kept on the device).
	/// </summary>
	public static bool DownloadSettings { get; set; }

	private static int s_iSentGameAnalytics;
	private static int s_iSentUnityAnalytics;

	/// <summary>
	/// Called once the persistent root holds RenrenorDirect, before SceneInitializer starts the
	/// start-up tree: CreateAccountNode offers the Facebook log-in only when Facebook is ready.
	/// </summary>
	private static void BuildSocialServices(GameObject goPersistent)
	{
		RenrenorDirect pDirect = goPersistent.GetComponentInChildren<RenrenorDirect>();
		GameObject goDirect = pDirect.gameObject;

		// The implementation registers itself with its sibling facade in its Awake.
		GameObject goFacebook = AddChild(goDirect, "RenrenorFacebook");
		SetField(pDirect, "m_pFacebook", goFacebook.AddComponent<RenrenorFacebook>());
		goFacebook.AddComponent<RenrenorFacebookImplementation>();

		// RenrenorDirect.AnalyticsManager adds GameAnalytics only when it is a child.
		AddChild(goDirect, "GameAnalytics").AddComponent<GameAnalytics>();

		GameObject goNotifications = AddChild(goDirect, "PNManager");
		goNotifications.AddComponent<PNManager>();
		SetField(pDirect, "m_pNotifications", goNotifications.AddComponent<PNManagerInvoker>());

		AddChild(goPersistent, "AnalyticsManager").AddComponent<AnalyticsManager>();
		// A root of its own: it keeps itself across scenes.
		new GameObject("SessionTracker").AddComponent<SessionTracker>();
		AddChild(goPersistent, "ErrorExceptionHandler").AddComponent<ErrorExceptionHandler>();

		if (DownloadSettings)
		{
			AddChild(goPersistent, "GameDataDownloader");
		}
		RegisterSocialPrefabs();
	}

	/// <summary>
	/// The main menu's Facebook buttons (added to its prefab once): connect (its label says Connect
	/// or Disconnect) and invite. Each wires itself to its button's click while Facebook is ready,
	/// else removes itself.
	/// </summary>
	private static void RegisterSocialPrefabs()
	{
		MainMenuWindow pMenu = LoadPanelPlaceholder<MainMenuWindow>(UIWindowManager.RESOURCE_PATH);
		if (pMenu.GetComponentInChildren<UIFacebookConnectButton>(true) != null)
		{
			return;
		}
		SetField(AddChild(pMenu.gameObject, "FacebookConnect").AddComponent<UIFacebookConnectButton>(), "m_pRenrenorButton", AddLabelledButton(pMenu.gameObject, "FacebookConnectButton"));
		SetField(AddChild(pMenu.gameObject, "FacebookInvite").AddComponent<UIFacebookInviteButton>(), "m_pRenrenorButton", AddLabelledButton(pMenu.gameObject, "FacebookInviteButton"));
	}

	private static UIRenrenorButton AddLabelledButton(GameObject goParent, string sName)
	{
		GameObject goButton = AddChild(goParent, sName);
		UIRenrenorButton pButton = goButton.AddComponent<UIRenrenorButton>();
		pButton.m_pTextLabel = AddChild(goButton, "Label").AddComponent<UIRenrenorLabel>();
		return pButton;
	}

	#endregion
	#region Analytics

	/// <summary>
	/// The events the GameAnalytics and Unity Analytics back-ends were sent since the last call, a
	/// line each ("GameAnalytics: ...", "Unity Analytics: ..."). The Google events back-end's
	/// increments go to the log.
	/// </summary>
	public static string PrintAnalytics()
	{
		StringBuilder pText = new StringBuilder();
		s_iSentGameAnalytics = AppendSent(pText, "GameAnalytics", GameAnalytics.SentEvents, s_iSentGameAnalytics);
		s_iSentUnityAnalytics = AppendSent(pText, "Unity Analytics", UnityEngine.Analytics.Analytics.SentEvents, s_iSentUnityAnalytics);
		return pText.ToString();
	}

	private static int AppendSent(StringBuilder pText, string sBackEnd, List<string> lSent, int iFrom)
	{
		for (int i = iFrom; i < lSent.Count; i++)
		{
			pText.Append(sBackEnd).Append(": ").AppendLine(lSent[i]);
		}
		return lSent.Count;
	}

	#endregion
}
