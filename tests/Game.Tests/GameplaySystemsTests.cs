/*
 * Drives the framework's spawn pools, replay, dynamic turns and game modes through the engine
 * host, one system per region, each with small test types plugged into it. The pooled coin counts
 * the pool's spawn and despawn calls on itself. The replay handlers and flow controller append to
 * one static log, so its order shows when each one ran. The scripted turn actions log their names
 * to their own static list, and the turn controller keeps each can-execute result. Both static
 * lists outlive a test, so each test that uses one clears it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.DynamicTurnSystem;
using Solmevio.FileSystem;
using Solmevio.FileSystem.NativeImplementation;
using Solmevio.GameModes.GameModeManagement;
using Solmevio.Replay;
using Solmevio.Replay.Attributes;
using Solmevio.Spawnpool;
using UnityEngine;
using Xunit;

public class GameplaySystemsTests : EngineTest
{
	#region Spawn pools

	/// <summary>
	/// Counts the pool's calls on each instance; the pool sets PoolOwner on spawn, which the first
	/// test checks.
	/// </summary>
	public class PooledCoin : MonoBehaviour, IPoolObject
	{
		public int m_iSpawns;
		public int m_iDespawns;

		public IPool PoolOwner { get; set; }

		public void OnSpawn()
		{
			m_iSpawns++;
		}

		public void OnDespawn()
		{
			m_iDespawns++;
		}

		public void OnDespawnIn(float fTime)
		{
		}
	}

	/// <summary>
	/// A fresh prefab per call, so each pool's instances carry their own counters.
	/// </summary>
	private static GameObject CreateCoinPrefab()
	{
		GameObject pPrefab = EngineHost.CreatePrefab("Coin");
		pPrefab.AddComponent<PooledCoin>();
		return pPrefab;
	}

	[Fact]
	public void SpawnPoolSpawnsReusesAndLimitsInstancesFoundByName()
	{
		// Pool names are keyed in PoolManager.Pools and a second pool with a taken name is
		// refused, so each test uses a unique name.
		string sName = "Coins-" + Guid.NewGuid();
		SpawnPool pPool = SpawnPool.Create(CreateCoinPrefab(), sName, true, 2, 3);
		EngineHost.RunFrame();

		// As the asserts show, 2 instances exist from the start and 3 is the most the pool will
		// hold.
		Assert.Same(pPool, PoolManager.Pools[sName]);
		Assert.Equal(2, pPool.Count);
		Assert.Equal(2, pPool.AvailableCount);

		GameObject pFirst = pPool.Spawn(new Vector3(1f, 2f, 3f));
		GameObject pSecond = pPool.Spawn();
		GameObject pThird = pPool.Spawn();
		Assert.True(pFirst.activeSelf);
		Assert.Equal(new Vector3(1f, 2f, 3f), pFirst.transform.localPosition);
		Assert.Same(pPool, pFirst.GetComponent<PooledCoin>().PoolOwner);
		Assert.Equal(1, pFirst.GetComponent<PooledCoin>().m_iSpawns);
		// The third spawn makes a new instance, bringing Count from 2 up to the limit of 3, so a
		// fourth spawn gets null.
		Assert.Equal(3, pPool.Count);
		Assert.Null(pPool.Spawn());

		pPool.Despawn(pSecond);
		Assert.False(pSecond.activeSelf);
		Assert.Equal(1, pSecond.GetComponent<PooledCoin>().m_iDespawns);
		// The despawned instance is handed out again instead of a new one.
		Assert.Same(pSecond, pPool.Spawn());

		// The one-second despawn is still pending at 0.5 s and done by 1.1 s; then only pThird is
		// back in the pool, so AvailableCount is 1.
		pPool.Despawn(pThird, 1f);
		EngineHost.RunSeconds(0.5f);
		Assert.True(pThird.activeSelf);
		EngineHost.RunSeconds(0.6f);
		Assert.False(pThird.activeSelf);
		Assert.Equal(1, pPool.AvailableCount);
	}

	[Fact]
	public void PoolNamesAreUniqueAndManagedPoolsDropStaleDelayedDespawns()
	{
		string sName = "Managed-" + Guid.NewGuid();
		GameObject pPrefab = CreateCoinPrefab();
		ManagedSpawnPool pPool = SpawnPool.Create<ManagedSpawnPool>(pPrefab, sName, true, 1, 1);
		SpawnPool pDuplicate = SpawnPool.Create(pPrefab, sName, true, 1, 1);
		EngineHost.RunFrames(2);

		// Compared with == rather than Assert.Null, so an object the engine's equality treats as
		// null also passes.
		Assert.True(pDuplicate == null);
		Assert.Same(pPool, PoolManager.GetInstance().GetPool<ManagedSpawnPool>(sName));
		// A pool is found only under its own type: the same name asked as another pool type gives
		// null.
		Assert.Null(PoolManager.GetInstance().GetPool<SpawnPoolParticle>(sName));

		// Despawned in one second, but despawned and spawned again before then: the old request is stale.
		GameObject pCoin = pPool.Spawn();
		pPool.Despawn(pCoin, 1f);
		pPool.Despawn(pCoin);
		Assert.Same(pCoin, pPool.Spawn());
		// At 1.5 s the first request's one-second delay has passed, yet the coin stays out.
		EngineHost.RunSeconds(1.5f);
		Assert.True(pCoin.activeSelf);
	}

	#endregion
	#region Replay

	/// <summary>
	/// Shared by every replay handler and the flow controller; cleared at the start of the replay
	/// test.
	/// </summary>
	private static readonly List<string> s_lReplayLog = new List<string>();

	/// <summary>
	/// Bound to action "Move" by its attribute; parameters are read by position after the time, so
	/// RecordAction("Move", 0.5f, 3, "left") logs "Move 3 left".
	/// </summary>
	[ReplayBattleActionHandler("Move")]
	public class MoveHandler : ReplayBattleActionHandler
	{
		protected override void OnHandleAction()
		{
			s_lReplayLog.Add("Move " + GetIntParam(0) + " " + GetStringParam(1));
		}
	}

	[ReplayBattleActionHandler("Jump")]
	public class JumpHandler : ReplayBattleActionHandler
	{
		protected override void OnHandleAction()
		{
			// Invariant culture keeps the decimal point, so the log reads "Jump 1.5" on any system
			// culture.
			s_lReplayLog.Add("Jump " + GetFloatParam(0).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	[ReplayStaticDataHandler("Level")]
	public class LevelHandler : ReplayStaticDataHandler
	{
		protected override void OnHandleStaticData()
		{
			s_lReplayLog.Add("Level " + GetStringParam(0));
		}
	}

	/// <summary>
	/// Has no attribute; it is given to the config as the global handler and, as the log shows,
	/// runs for each static data entry before its named handler and again when playback starts.
	/// </summary>
	public class GlobalDataHandler : ReplayStaticDataHandler
	{
		protected override void OnHandleStaticData()
		{
			s_lReplayLog.Add("Global " + m_pCurrentStaticData.m_sName);
		}
	}

	public class FlowController : IReplayFlowController
	{
		public bool IsGamePaused()
		{
			return false;
		}

		public void OnReplayPause()
		{
		}

		public void OnReplayResume()
		{
		}

		public void OnReplayStarted()
		{
			s_lReplayLog.Add("Started");
		}

		public void OnReplayStopped()
		{
			s_lReplayLog.Add("Stopped");
		}

		public void OnReplaySpeedChanged(float fScaleFactor)
		{
		}
	}

	[Fact]
	public void ReplayRecordsActionsAndStaticDataAndPlaysThemBackFromTheSavedFile()
	{
		s_lReplayLog.Clear();
		GameObject pRoot = new GameObject("FileSystem");
		GameObject pImplementation = new GameObject("Implementation");
		pImplementation.transform.SetParent(pRoot.transform);
		pImplementation.AddComponent<RenrenorDesktopFileSystemImplementation>();
		// The file system is set up before the replay system, because the recording is saved to
		// and read back from "ReplayFile".
		pRoot.AddComponent<RenrenorFileSystem>().Initialize(new RenrenorFileSystemConfig(true, "replay", CompressionType.GZIP, HashType.MD5));

		ReplaySystem pReplay = ReplaySystem.Instance;
		pReplay.Initialize(new ReplaySystemConfig { m_pFlowController = new FlowController(), m_pGlobalStaticDataHandler = new GlobalDataHandler(), m_fCheckpointInterval = 1000f });
		pReplay.StartRecording();
		pReplay.ReplayRecorder.RecordStaticData("Level", "forest");
		pReplay.ReplayRecorder.RecordAction("Move", 0.5f, 3, "left");
		pReplay.ReplayRecorder.RecordAction("Jump", 0.205f, 1.5f);
		pReplay.ReplayRecorder.RecordAction("Jump", 0.21f, 2.5f);
		// No handler is registered for this name, and nothing is logged for it.
		pReplay.ReplayRecorder.RecordAction("Unhandled", 0.3f);
		pReplay.ReplayRecorder.StopRecording(1f);
		Assert.False(pReplay.IsRecording);

		// Loading the file already runs the static data handlers, before Play.
		pReplay.ReplayPlayer.InitializeReplayFromFile("ReplayFile");
		Assert.Equal(new[] { "Global Level", "Level forest" }, s_lReplayLog);
		s_lReplayLog.Clear();

		pReplay.Play();
		// Both jumps are due in the same frame.
		Assert.True(RunUntil(() => s_lReplayLog.Contains("Jump 1.5"), 60));
		// Playback goes by time, not by record order: the jumps at 0.205 and 0.21 come before the
		// move at 0.5.
		Assert.Equal(new[] { "Global Level", "Started", "Jump 1.5", "Jump 2.5" }, s_lReplayLog);
		Assert.True(RunUntil(() => !pReplay.IsPlaying, 200));
		Assert.Equal(new[] { "Global Level", "Started", "Jump 1.5", "Jump 2.5", "Move 3 left", "Stopped" }, s_lReplayLog);
	}

	#endregion
	#region Dynamic turns

	/// <summary>
	/// CanExecute returns the name's length so the controller's results can be traced: 3 for "run",
	/// 4 for "jump" and "dash". An action counts as finished only once the test sets m_bFinished.
	/// </summary>
	public class ScriptedAction : BaseTurnAction
	{
		public static readonly List<string> s_lLog = new List<string>();
		private readonly string m_sName;
		public bool m_bFinished;

		public ScriptedAction(string sName)
		{
			m_sName = sName;
		}

		public override int CanExecute()
		{
			return m_sName.Length;
		}

		public override void Execute()
		{
			s_lLog.Add(m_sName);
		}

		public override bool IsFinished()
		{
			return m_bFinished;
		}
	}

	public class TurnController : DynamicTurnController
	{
		public readonly List<int> m_lCanExecuteResults = new List<int>();

		/// <summary>
		/// Keeps each can-execute result the controller reports, in order.
		/// </summary>
		protected override void HandleCanExecuteResult(int iResult)
		{
			m_lCanExecuteResults.Add(iResult);
		}

		/// <summary>
		/// The controller advances only from here, once per frame.
		/// </summary>
		private void Update()
		{
			UpdateDynamicTurnController();
		}
	}

	[Fact]
	public void DynamicTurnsRunEachPlayersQueuedActionsUpToTheirActionsPerTurn()
	{
		ScriptedAction.s_lLog.Clear();
		TurnController pController = new GameObject("Turns").AddComponent<TurnController>();
		// Two players, the first allowed two actions per turn and the second one.
		pController.Initialize(new List<int> { 2, 1 });
		ScriptedAction pRun = new ScriptedAction("run");
		ScriptedAction pJump = new ScriptedAction("jump");
		ScriptedAction pDash = new ScriptedAction("dash");
		ScriptedAction pBlock = new ScriptedAction("block");
		pController.EnqueueAction(0, pRun);
		pController.EnqueueAction(0, new ScriptedAction("cancelled"));
		pController.EnqueueAction(0, pJump);
		pController.EnqueueAction(1, new TASkipAction());
		pController.EnqueueAction(0, pDash);
		pController.EnqueueAction(1, pBlock);
		// Removes "cancelled", index 1 of player 0's queue, leaving run, jump and dash.
		Assert.NotNull(pController.CancelAction(0, 1));
		Assert.Equal(3, pController.GetEnqueuedActionCount(0));

		pController.StartTurn(0);
		EngineHost.RunFrames(3);
		// "jump" waits while "run" is unfinished.
		Assert.Equal(new[] { "run" }, ScriptedAction.s_lLog);

		pRun.m_bFinished = true;
		EngineHost.RunFrame();
		pJump.m_bFinished = true;
		EngineHost.RunFrames(3);
		// Player 1 skips its turn, so player 0 plays again.
		Assert.Equal(new[] { "run", "jump", "dash" }, ScriptedAction.s_lLog);
		// Player 1's skip was used up, so "block" is still queued.
		Assert.Equal(1, pController.GetEnqueuedActionCount(1));
		Assert.Equal(new[] { 3, 4, 0, 4 }, pController.m_lCanExecuteResults);
		// Player index 2 is outside the two players given to Initialize.
		Assert.Throws<Exception>(() => pController.EnqueueAction(2, pBlock));
	}

	#endregion
	#region Game modes

	/// <summary>
	/// The attribute ties mode "Battle" to scene "BattleScene", which SceneName reports.
	/// </summary>
	[GameModeHandler("Battle", "BattleScene")]
	public class BattleModeHandler : GameModeHandler
	{
		public Dictionary<string, object> m_dParameters;
		public bool m_bArenaFound;
		public int m_iUpdates;
		public int m_iClears;

		public override IEnumerator PostLevelLoad(Dictionary<string, object> dSceneParameters)
		{
			m_dParameters = dSceneParameters;
			m_bArenaFound = GameObject.Find("Arena") != null;
			yield return null;
		}

		public override void Clear()
		{
			m_iClears++;
		}

		public override void UpdateGameMode()
		{
			m_iUpdates++;
		}
	}

	[Fact]
	public void GameModeManagerLoadsTheModesSceneAndHandsItToTheModesHandler()
	{
		// Loading "BattleScene" builds an "Arena" object, which the handler looks for after the
		// load.
		EngineHost.RegisterScene("BattleScene", () => new GameObject("Arena"));
		GameObject pRoot = new GameObject("GameModes");
		// The handler sits under the manager's object on an object named as its mode.
		GameObject pHandlerObject = new GameObject("Battle");
		pHandlerObject.transform.SetParent(pRoot.transform);
		BattleModeHandler pHandler = pHandlerObject.AddComponent<BattleModeHandler>();
		GameModeManager pManager = pRoot.AddComponent<GameModeManager>();
		// Outside the battle scene; its absence after the load shows the scene was replaced.
		new GameObject("MenuOnly");
		EngineHost.RunFrame();

		pManager.LoadScene("Battle", new Dictionary<string, object> { { "level", 3 } });
		Assert.True(RunUntil(() => pHandler.IsActiveGameModeHandler, 300));

		Assert.Equal("BattleScene", pHandler.SceneName);
		// The load called Clear on the handler once.
		Assert.Equal(1, pHandler.m_iClears);
		Assert.True(pHandler.m_bArenaFound);
		Assert.Null(GameObject.Find("MenuOnly"));
		Assert.Equal(3, pHandler.m_dParameters["level"]);
		int iUpdates = pHandler.m_iUpdates;
		// While active, the handler gets one UpdateGameMode per frame.
		EngineHost.RunFrames(2);
		Assert.Equal(iUpdates + 2, pHandler.m_iUpdates);
		Assert.Same(pHandler, GameModeManager.GetGameModeHandler<BattleModeHandler>("Battle"));
		// No handler is registered for "Race".
		Assert.Throws<Exception>(() => pManager.LoadScene("Race"));
	}

	#endregion
}
