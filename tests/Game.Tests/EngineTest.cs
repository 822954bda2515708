using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using PlayerNameValidation;
using Solmevio.CoroutineTrees;
using Solmevio.Localization;
using Solmevio.Utils.Parsers.Conditional;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base for tests that touch the engine stand-in's static state: a fresh engine, a fresh persistent
// data folder and the game's statics as a new process has them, per test; and a device's start
// over its saved data, with the game server stand-in when a test starts one.
public abstract class EngineTest : IDisposable
{
	protected static readonly string s_sResources = GameScenes.FindResourcesFolder();

	// Runs the tree registered under "Trees/<name>" through the framework's tree runner, as the boot
	// runs its trees; dWait runs frames until the tree has ended.
	protected static bool ExecuteTree(string sName, Func<Func<bool>, bool> dWait)
	{
		GameObject goRunner = new GameObject("RenrenorCoroutineTrees");
		RenrenorCoroutineTreesConfig pConfig = goRunner.AddComponent<RenrenorCoroutineTreesConfig>();
		pConfig.CoroutineTreeResourcesPath = "Trees/";
		pConfig.Parser = new ConditionalParser();
		RenrenorCoroutineTrees pTrees = goRunner.AddComponent<RenrenorCoroutineTrees>();
		EngineHost.RunFrame();

		bool? bResult = null;
		Assert.True(pTrees.ExecuteTree(sName, sName, () => bResult = true, () => bResult = false, new Dictionary<string, object>()));
		Assert.True(dWait(() => bResult != null));
		return bResult.Value;
	}

	protected readonly string m_sDataPath;
	protected GameServer.WebServer m_pServer;

	protected EngineTest()
	{
		EngineHost.Reset();
		// The segment tags are the game's static state: each test starts untagged.
		Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.GetInstance().SetTags();
		m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_sDataPath);
		EngineHost.PersistentDataPath = m_sDataPath;
	}

	public virtual void Dispose()
	{
		if (m_pServer != null)
		{
			m_pServer.Stop();
		}
		EngineHost.Reset();
		ResetGameStatics();
		try
		{
			Directory.Delete(m_sDataPath, true);
		}
		catch (IOException)
		{
		}
	}

	// Runs frames until the condition holds; iSleepMs lets real time pass for work on other threads.
	protected static bool RunUntil(Func<bool> dCondition, int iMaxFrames = 3000, int iSleepMs = 0)
	{
		for (int i = 0; i < iMaxFrames; ++i)
		{
			if (dCondition())
			{
				return true;
			}
			EngineHost.RunFrame();
			if (iSleepMs > 0)
			{
				Thread.Sleep(iSleepMs);
			}
		}
		return dCondition();
	}

	// The game's static state that a new process would not have: the settings files read or
	// downloaded, the bad-word list, the player's data.
	protected static void ResetGameStatics()
	{
		GameDataDownloader.Clear();
		typeof(GameDataDownloader).GetField("m_bIsDownloadFromServer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(BlackList).GetField("m_sBadWordsList", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		GameDataReaderUtility.ClearCache();
		PlayerDataManager.ClearInstance();
	}

	// The game's texts, in English.
	protected static void LoadTexts()
	{
		Lokaki.SetLanguageDatabase(File.ReadAllText(Path.Combine(s_sResources, "GameSettings", "Lokakit.txt")), false);
		Lokaki.SetCurrentLanguage(Lokaki.LANGUAGES.English);
	}

	// A device start over the saved data in sDataPath: a fresh engine and game statics, the game's
	// texts, and the boot scene's persistent data objects (Profile loads its save, as the scene sets
	// it), kept across scenes; they wake when the caller activates the object it gets.
	protected static GameObject StartDevice(string sDataPath)
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = sDataPath;
		ResetGameStatics();
		LoadTexts();

		GameObject goData = new GameObject("PersistentData");
		goData.SetActive(false);
		goData.AddComponent<Profile>().load = true;
		goData.AddComponent<Wallet>();
		goData.AddComponent<CollectableManager>();
		goData.AddComponent<MissionManager>();
		goData.AddComponent<ResourceLogManager>();
		goData.AddComponent<DeviceDataManager>();
		UnityEngine.Object.DontDestroyOnLoad(goData);
		return goData;
	}

	// The game server stand-in on the build's settings files, or those in sConfigFolder.
	protected void StartServer(string sConfigFolder = null)
	{
		m_pServer = new GameServer.WebServer { ConfigFolder = sConfigFolder ?? Path.Combine(s_sResources, "GameSettings"), Secret = "" };
		m_pServer.Start();
	}

	// The boot scene's web service, pointed at the server and ready.
	protected void ConnectWebService()
	{
		GameWebService pService = new GameObject("GameWebService").AddComponent<GameWebService>();
		pService.m_sServerListUrl = m_pServer.ServerListUrl;
		UnityEngine.Object.DontDestroyOnLoad(pService.gameObject);
		Assert.True(RunUntil(() => pService.IsReady(), 2000, 5));
	}
}
