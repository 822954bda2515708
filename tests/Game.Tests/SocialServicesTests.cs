using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameAnalyticsSDK;
using PluginStandIns;
using Solmevio.CoroutineTrees;
using Solmevio.CoroutineTrees.Nodes;
using Solmevio.Exceptions;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.Social.Facebook;
using Solmevio.Social.GameCenter;
using Solmevio.Trigger;
using Solmevio.Utils.Parsers.Conditional;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The social and device services through the game's own classes, as RenrenorDirect and the start-up
// tree join them: Facebook, the game service, analytics, push messages, the crash log and permissions.
public class SocialServicesTests : EngineTest
{
	private readonly List<string> m_lLog = new List<string>();
	private bool m_bPopups;

	public SocialServicesTests()
	{
		EngineHost.ResourceFolders.Add(s_sResources);
		StartDevice();
	}

	public override void Dispose()
	{
		if (m_bPopups)
		{
			// A pool leaves the PoolManager only in its OnDestroy, which the engine reset does not send.
			UnityEngine.Object.Destroy(GenericPopup.GetGenericPopupPool().gameObject);
			EngineHost.RunFrame();
		}
		GenericPopup.Clear();
		base.Dispose();
		EngineHost.ResourceFolders.Remove(s_sResources);
		PluginServices.Reset();
	}

	#region Setup

	// A device start over the saved data: SDK stand-ins as on a new device, the persistent data
	// objects and RenrenorDirect with the children it looks for (game service, GameAnalytics).
	private void StartDevice()
	{
		PluginServices.Reset();
		GenericPopup.Clear();
		GameObject goData = StartDevice(m_sDataPath);
		Application.logMessageReceived += (sCondition, sStack, eType) => m_lLog.Add(sCondition);
		goData.SetActive(true);

		GameObject goDirect = new GameObject("RenrenorDirect");
		goDirect.AddComponent<RenrenorDirect>();
		AddChild(goDirect, "RenrenorSocialGameCenter").AddComponent<RenrenorSocialGameCenter>();
		AddChild(goDirect, "GameAnalytics").AddComponent<GameAnalytics>();
	}

	private static GameObject AddChild(GameObject goParent, string sName)
	{
		GameObject goChild = new GameObject(sName);
		goChild.transform.SetParent(goParent.transform);
		return goChild;
	}

	// The start-up tree's service nodes, in the boot tree's order; true when the tree succeeded.
	private static bool RunStartNodes()
	{
		GameObject goTree = EngineHost.CreatePrefab("Services");
		goTree.AddComponent<CoroutineTree>();
		GameObject goSequence = AddChild(goTree, "Sequence");
		goSequence.AddComponent<SequenceCoroutineNode>();
		AddChild(goSequence, "Permissions").AddComponent<RenrenorPermissionCheckNode>();
		AddChild(goSequence, "RenrenorDirect").AddComponent<RenrenorDirectInitializationNode>();
		EngineHost.RegisterResource("Trees/Services", goTree);

		return ExecuteTree("Services", c => RunUntil(c));
	}

	#endregion
	#region Facebook

	[Fact]
	public void FacebookConnectSyncsProfileAndFriendsThenSharesInvitesAndDisconnects()
	{
		File.WriteAllText(Path.Combine(m_sDataPath, "FacebookLocalAccount.txt"), "id=5001\nname=Ana Runner\npicture=https://pics.example/ana.png\n"
			+ "friend=5002|Bia|https://pics.example/bia.png\nfriend=5003|Caio|https://pics.example/caio.png\ninvitable=5004|Duda|https://pics.example/duda.png\n");
		StartServer();
		ConnectWebService();

		// The boot scene's UI root, for the game's popups; the managers keep statics.
		m_bPopups = true;
		UIRoot.list.Clear();
		UIPopupManager.ClearInstance();
		UIWindowManager.ClearHistory();
		GameObject goRoot = new GameObject("UIRoot");
		goRoot.AddComponent<UIRoot>();
		GameObject goCamera = AddChild(goRoot, "UICamera");
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<UIRenrenorCamera>();

		RenrenorFacebook pFacebook = RenrenorDirect.Facebook;
		Assert.True(RunUntil(() => pFacebook.IsAvailable()));
		Assert.False(pFacebook.IsLogged());

		// The connect button: log in, then the full sync once the log-in event comes.
		bool bLoggedIn = false;
		pFacebook.LoginExtra(() => bLoggedIn = true);
		Assert.True(RunUntil(() => bLoggedIn));
		bool? bSynced = null;
		Solmevio.Patterns.SingletonClass<PlayerDataManager>.Instance.FullFacebookSync(bSuccess => bSynced = bSuccess);
		Assert.True(RunUntil(() => bSynced != null, 2000, 5));

		Assert.True(bSynced.Value);
		ProfileData pProfile = PlayerDataManager.Data.ProfileData;
		Assert.Equal("5001", pProfile.FbId);
		Assert.Equal("Ana Runner", pProfile.GetDisplayName());
		Assert.Equal("https://pics.example/ana.png", pProfile.ImageUrl);
		Assert.True(pProfile.PlayerId > 0);
		GameServer.PlayerRecord pRecord = m_pServer.State.FindPlayer(pProfile.PlayerId);
		Assert.Equal("5001", pRecord.FbId);
		Assert.Equal(new[] { "5002", "5003" }, pRecord.FriendFbIds);

		// An invite to the invitable friends, with the game's app link; analytics hear of it.
		int iInvites = 0;
		Action<RenrenorTriggerEvent> dInvited = pEvent => iInvites++;
		RenrenorTriggerManager.AddEvent(RenrenorLibEvents.ON_FACEBOOK_INVITE, dInvited);
		string sInvite = null;
		pFacebook.AppInvite(GameServerDefs.GetData().GetAppLinkUrl(), string.Empty, (bCancelled, sResult, sError) => sInvite = bCancelled + "|" + sError);
		Assert.True(RunUntil(() => sInvite != null));
		Assert.Equal("False|", sInvite);
		Assert.Equal(1, iInvites);
		RenrenorTriggerManager.RemoveEvent(RenrenorLibEvents.ON_FACEBOOK_INVITE, dInvited);

		// The results screen's share: the score goes to the feed and the player is told.
		GameUtility.ShareFacebookScore(1234);
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<GenericPopup>() != null));
		GenericPopup pPopup = UnityEngine.Object.FindObjectOfType<GenericPopup>();
		Assert.Equal("Shared on Facebook!", pPopup.transform.Find("m_labelDescription").GetComponent<UILabel>().text);

		// Disconnect: the session ends and the Graph is closed to the game.
		pFacebook.LogoutExtra();
		Assert.False(pFacebook.IsLogged());
		int iInfo = 0;
		pFacebook.GetPlayerFbInfo((iResult, pData) => iInfo = iResult);
		Assert.Equal(-1, iInfo);
		Assert.DoesNotContain("session=", File.ReadAllText(Path.Combine(m_sDataPath, "FacebookLocalAccount.txt")));
	}

	#endregion
	#region Game service

	[Fact]
	public void StartUpPassesThePermissionCheckSignsInAndReportsScoresAndAchievements()
	{
		// A scene may hold the permission granter; the plug-in answers it by name.
		new GameObject("RenrenorPermissionGranter").AddComponent<RenrenorPermissionGranter>();
		Local pPlatform = (Local)Social.Active;

		Assert.True(RunStartNodes());

		RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;
		Assert.True(pGameCenter.IsAuthenticated());
		Assert.Equal("GooglePlay", pGameCenter.GetServiceName());
		Assert.Equal(0, pGameCenter.CancelAmount);
		Assert.Equal(pGameCenter.GetPlayerIdentifier(), pGameCenter.StoredID);

		// As a game over and an unlocked achievement push them.
		string sBoard = GameServerDefs.GetData().GetLongestDistanceId();
		pGameCenter.PushScore(sBoard, 1234L);
		pGameCenter.PushAchievement("achievement_run_500", 0.5f);
		Assert.Equal(new[] { 1234L }, pPlatform.GetScores(sBoard));
		IAchievement[] vAchievements = null;
		Social.Active.LoadAchievements(vLoaded => vAchievements = vLoaded);
		Assert.Equal("achievement_run_500", Assert.Single(vAchievements).id);
		Assert.Equal(50.0, vAchievements[0].percentCompleted);

		// Signed out, nothing more is reported.
		pGameCenter.LogOut(null);
		pGameCenter.PushScore(sBoard, 9999L);
		Assert.Equal(new[] { 1234L }, pPlatform.GetScores(sBoard));
	}

	[Fact]
	public void ARefusedSignInIsRememberedAndNotAskedAgainOnTheNextStart()
	{
		// The local account's file leads nowhere, so the account cannot be made and the sign-in fails.
		string sAccount = Path.Combine(m_sDataPath, "LocalSocialAccount.txt");
		File.CreateSymbolicLink(sAccount, Path.Combine(m_sDataPath, "missing", "account.txt"));
		new GameObject("RenrenorPermissionGranter").AddComponent<RenrenorPermissionGranter>();

		Assert.True(RunStartNodes());
		Assert.False(RenrenorDirect.GameCenter.IsAuthenticated());
		Assert.Equal(1, RenrenorDirect.GameCenter.CancelAmount);
		Assert.False(RenrenorDirect.GameCenter.IsGameCenterAvailableFirstLogin());

		// Next start: the account could now be made, but the player is not asked again.
		File.Delete(sAccount);
		StartDevice();
		new GameObject("RenrenorPermissionGranter").AddComponent<RenrenorPermissionGranter>();
		Assert.True(RunStartNodes());
		Assert.False(RenrenorDirect.GameCenter.IsAuthenticated());
		Assert.Equal(1, RenrenorDirect.GameCenter.CancelAmount);
		Assert.False(File.Exists(sAccount));
	}

	#endregion
	#region Analytics

	[Fact]
	public void GameEventsReachEveryAnalyticsBackEndWithTheirParameters()
	{
		bool bSignedIn = false;
		RenrenorDirect.GameCenter.LogIn(sError => bSignedIn = sError == null);
		Assert.True(bSignedIn);
		AnalyticsManager pRouter = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
		EngineHost.RunFrame();
		try
		{
			// A design event (settings tap) goes to GameAnalytics and Unity Analytics.
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnFXVolumeChanged, 0.3f);
			Assert.Contains("Design UIClicks:Settings:SoundFX:3", GameAnalytics.SentEvents);
			Assert.Contains(UnityEngine.Analytics.Analytics.SentEvents, sLine => sLine.StartsWith("CustomEvent ") && sLine.EndsWith("-OnFXVolumeChanged eventId=UIClicks:Settings:SoundFX:3"));

			// A resource event (coins rewarded) goes to the Google events by their file's name.
			int iUnity = UnityEngine.Analytics.Analytics.SentEvents.Count;
			RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.SoftCurrencyRewarded, 50);
			Assert.Contains(m_lLog, sLine => sLine.Contains("event event_soft_currency_earned +50 = 50"));
			Assert.Equal(iUnity, UnityEngine.Analytics.Analytics.SentEvents.Count);

			// Nothing is sent for a reward of nothing.
			int iLog = m_lLog.Count;
			int iGameAnalytics = GameAnalytics.SentEvents.Count;
			RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.SoftCurrencyRewarded, 0);
			Assert.DoesNotContain(m_lLog.GetRange(iLog, m_lLog.Count - iLog), sLine => sLine.Contains("event_soft_currency_earned"));
			Assert.Equal(iGameAnalytics, GameAnalytics.SentEvents.Count);
		}
		finally
		{
			RenrenorTriggerManager.RemoveEvent(pRouter);
		}
	}

	#endregion
	#region Push, crash log

	[Fact]
	public void PushRegistersOnceAndSchedulesTheLocalMessagesWhenTheGamePauses()
	{
		PNManagerInvoker pNotifications = RenrenorDirect.Notifications;
		EngineHost.SendApplicationPause(true);
		Assert.False(PlayerPrefs.HasKey("PNManager.Scheduled"));

		// Both start-up trees initialise it.
		pNotifications.Initialize();
		pNotifications.Initialize();
		Assert.Single(m_lLog, sLine => sLine.StartsWith("[PNManager]: Remote registration"));

		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		EngineHost.SendApplicationPause(true);
		List<object> lScheduled = (List<object>)MiniJSON.Deserialize(PlayerPrefs.GetString("PNManager.Scheduled"));
		Assert.Equal(2, lScheduled.Count);
		Dictionary<string, object> dFirst = (Dictionary<string, object>)lScheduled[0];
		Dictionary<string, object> dSecond = (Dictionary<string, object>)lScheduled[1];
		Assert.Equal("Your runner misses you. Come back for a run!", dFirst["message"]);
		Assert.Equal("New missions are waiting for you!", dSecond["message"]);
		double fHours = (DateTime.Parse((string)dSecond["time"], null, System.Globalization.DateTimeStyles.RoundtripKind) - DateTime.UtcNow).TotalHours;
		Assert.InRange(fHours, 71.9, 72.0);
	}

	[Fact]
	public void ErrorHandlerKeepsLoggedExceptionsInItsLogFileUntilTheyAreRead()
	{
		ErrorExceptionHandler pHandler = new GameObject("ErrorExceptionHandler").AddComponent<ErrorExceptionHandler>();
		EngineHost.RunFrame();
		string sFile = Path.Combine(m_sDataPath, "logs.dat");

		Debug.LogException(new InvalidOperationException("run state lost"));
		Assert.False(File.Exists(sFile));
		EngineHost.SendApplicationPause(true);
		string sLogs = File.ReadAllText(sFile);
		Assert.Contains("START SESSION", sLogs);
		Assert.Contains("type[Exception] condition[InvalidOperationException: run state lost]", sLogs);

		Assert.Equal(sLogs, pHandler.GetLogs());
		Assert.DoesNotContain("run state lost", File.ReadAllText(sFile));

		// Disabled, it keeps nothing more.
		pHandler.SetDisabled();
		Debug.LogException(new InvalidOperationException("after disable"));
		EngineHost.SendApplicationPause(true);
		Assert.DoesNotContain("after disable", File.ReadAllText(sFile));
	}

	#endregion
}
