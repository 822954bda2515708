using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using PluginStandIns;
using Solmevio.Exceptions;
using Solmevio.Social.Facebook;
using Solmevio.Social.GameCenter;
using Solmevio.Trigger;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// The social and device services' branches that a player's jobs (SocialJobsTests) do not take,
// through the game's own classes as RenrenorDirect joins them: a reward of nothing, a score and
// Facebook's Graph while signed out, and a disabled log keeper.
public class SocialServicesTests : EngineTest
{
	private readonly List<string> m_lLog = new List<string>();

	public SocialServicesTests()
	{
		EngineHost.ResourceFolders.Add(s_sResources);
		StartDevice();
		// After the engine reset of the start, which drops the log's listeners.
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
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
		StartDevice(m_sDataPath).SetActive(true);

		GameObject goDirect = new GameObject("RenrenorDirect");
		goDirect.AddComponent<RenrenorDirect>();
		AddChild(goDirect, "RenrenorSocialGameCenter").AddComponent<RenrenorSocialGameCenter>();
		AddChild(goDirect, "GameAnalytics").AddComponent<GameAnalytics>();
	}

	private void OnLog(string sCondition, string sStack, LogType eType)
	{
		m_lLog.Add(sCondition);
	}

	private static GameObject AddChild(GameObject goParent, string sName)
	{
		GameObject goChild = new GameObject(sName);
		goChild.transform.SetParent(goParent.transform);
		return goChild;
	}

	#endregion

	[Fact]
	public void TheGameServiceCountsNoRewardOfNothingAndSignedOutTakesNoScore()
	{
		// Signed in as at start: the service's implementation takes over the platform on its first frame.
		Local pPlatform = (Local)Social.Active;
		RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;
		EngineHost.RunFrame();
		bool bSignedIn = false;
		pGameCenter.LogIn(sError => bSignedIn = sError == null);
		Assert.True(bSignedIn);

		// Of a reward of nothing and one of 50 coins, the service's events count the second only.
		AnalyticsManager pRouter = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
		EngineHost.RunFrame();
		RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.SoftCurrencyRewarded, 0);
		RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.SoftCurrencyRewarded, 50);
		RenrenorTriggerManager.RemoveEvent(pRouter);
		Assert.Equal(new[] { "Google Play Games: event event_soft_currency_earned +50 = 50" }, m_lLog.Where(s => s.Contains("event_soft_currency_earned")));

		// A best run's score is taken while signed in, not after signing out.
		string sBoard = GameServerDefs.GetData().GetLongestDistanceId();
		pGameCenter.PushScore(sBoard, 1234L);
		pGameCenter.LogOut(null);
		pGameCenter.PushScore(sBoard, 9999L);
		Assert.Equal(new[] { 1234L }, pPlatform.GetScores(sBoard));
	}

	[Fact]
	public void SignedOutFacebookGivesNoPlayerInfoAndADisabledLogKeeperKeepsNothing()
	{
		// Facebook, ready, starts signed out: the Graph is closed to the game.
		RenrenorFacebook pFacebook = RenrenorDirect.Facebook;
		Assert.True(RunUntil(() => pFacebook.IsAvailable()));
		int iInfo = 0;
		pFacebook.GetPlayerFbInfo((iResult, pData) => iInfo = iResult);
		Assert.Equal(-1, iInfo);

		// A disabled log keeper keeps no exception and gives no log.
		ErrorExceptionHandler pHandler = new GameObject("ErrorExceptionHandler").AddComponent<ErrorExceptionHandler>();
		EngineHost.RunFrame();
		pHandler.SetDisabled();
		Debug.LogException(new InvalidOperationException("run state lost"));
		EngineHost.SendApplicationPause(true);
		Assert.False(File.Exists(Path.Combine(m_sDataPath, "logs.dat")));
		Assert.Equal(string.Empty, pHandler.GetLogs());
	}
}
