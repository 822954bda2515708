using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Solmevio.Social.GameCenter;
using Solmevio.Spawnpool;
using Solmevio.Trigger;
using UnityEngine;
using Xunit;

// The progress rules of the game: mission slots and their rewards, collectables unlocked by the
// distance run, achievements unlocked by the game's events, and the tutorial groups opened by
// their triggers; on the game's data files and its own save files.
public class ProgressRulesTests : EngineTest
{
	private Transform m_tRunner;

	public ProgressRulesTests()
	{
		EngineHost.ResourceFolders.Add(s_sResources);
	}

	public override void Dispose()
	{
		base.Dispose();
		EngineHost.ResourceFolders.Remove(s_sResources);
	}

	#region Setup

	private static void SetField(object pTarget, string sField, object pValue)
	{
		pTarget.GetType().GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(pTarget, pValue);
	}

	private static SpawnPool Pool(params Type[] vComponents)
	{
		GameObject goPrefab = EngineHost.CreatePrefab(vComponents[0].Name);
		foreach (Type pType in vComponents)
		{
			goPrefab.AddComponent(pType);
		}
		return SpawnPool.Create(goPrefab, vComponents[0].Name + "Pool-" + Guid.NewGuid(), false, 0);
	}

	// A device start over the saved data in the test folder: the boot scene's persistent objects
	// (the managers with their mission and collectable pools), then the preload scene's load of the
	// saved progress.
	private void StartDevice()
	{
		GameObject goData = StartDevice(m_sDataPath);
		PlayerDataManager.GetInstance();
		CollectableManager pCollectables = goData.GetComponent<CollectableManager>();
		SetField(pCollectables, "m_pWallpaperCollectablePool", Pool(typeof(WallpaperCollectable), typeof(ProfessionalRunner)));
		SetField(pCollectables, "m_pPictureCollectablePool", Pool(typeof(PictureCollectable), typeof(ProfessionalRunner)));
		MissionManager pMissions = goData.GetComponent<MissionManager>();
		SetField(pMissions, "m_pPickPowerupPool", Pool(typeof(PickPowerupMission)));
		SetField(pMissions, "m_pPickPowerupSingleRunPool", Pool(typeof(PickPowerupSingleRunMission)));
		SetField(pMissions, "m_pSprintPool", Pool(typeof(Sprint)));
		SetField(pMissions, "m_pCollectItemsPool", Pool(typeof(CollectItemSingleRun)));
		SetField(pMissions, "m_pProfessionalRunnerPool", Pool(typeof(ProfessionalRunner)));
		SetField(pMissions, "m_pObstacleNemesisPool", Pool(typeof(ObstacleNemesisMission)));
		new GameObject("GameCycle").AddComponent<GameCycle>();
		goData.SetActive(true);
		EngineHost.RunFrame();
		SaveDataManager.LoadSerializedData();
	}

	// A run as LoadGameplay starts it; the distance judge then measures the runner's way, and the
	// game manager joins after the start, which would ask it for a player this test has none of.
	private void StartRun()
	{
		GameCycle.PreloadGame(GameMode.Normal);
		GameCycle.InitGame(GameMode.Normal);
		new GameObject("GameManager").AddComponent<GameManager>();
		DistanceJudge pJudge = new GameObject("DistanceJudge").AddComponent<DistanceJudge>();
		pJudge.JudgeModes = new[] { GameMode.Normal };
		pJudge.m_pPlayerTransform = m_tRunner = new GameObject("Runner").transform;
		GameCycle.ChangeGameMode(GameMode.Normal);
	}

	private void Run(int iMetres)
	{
		m_tRunner.position = new Vector3(iMetres, 0f, 0f);
		EngineHost.RunFrame();
	}

	private static void EndRun()
	{
		GameCycle.GameOver(false);
		EngineHost.RunFrames(3);
		UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<GameManager>().gameObject);
		UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<DistanceJudge>().gameObject);
		EngineHost.RunFrame();
	}

	private static Mission Active(string sId)
	{
		return MissionManager.ActiveMissions.FirstOrDefault(m => m.ID == sId);
	}

	#endregion
	#region Missions

	[Fact]
	public void MissionSlotsTakeMissionsInRankOrderAndACollectedRewardIsPaidAndReplaced()
	{
		// Loading a run fills the three slots with non-repeatable missions in rank order; after each
		// one the repeatable rate may give the other slots to the repeatable missions, in rank order.
		StartDevice();
		StartRun();
		Assert.Equal(13, MissionManager.AllMissions.Count);
		List<Mission> lActive = MissionManager.ActiveMissions;
		int iOneShot = lActive.Count(m => !m.Repeatable);
		Assert.InRange(iOneShot, 1, 3);
		Assert.Equal(new[] { "M01", "M02", "M03" }.Take(iOneShot).Concat(new[] { "R01", "R02" }.Take(3 - iOneShot)), lActive.Select(m => m.ID));

		// Three Magnetic pick-ups complete M01, over several runs; other power-ups do not count.
		Mission pMission = Active("M01");
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.DoubleCoins);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.Magnetic);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.Magnetic);
		Assert.Equal(2f / 3f, pMission.Percentage, 3);
		EndRun();
		StartDevice();
		StartRun();
		pMission = Active("M01");
		Assert.False(pMission.Completed);
		List<string> lCompleted = new List<string>();
		Action<RenrenorTriggerEvent> dOnCompleted = e => lCompleted.Add(e.GetParam<Mission>().ID);
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnMissionCompleted, dOnCompleted);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.Magnetic);
		Assert.True(pMission.Completed);
		Assert.Equal(new[] { "M01" }, lCompleted);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.Magnetic);
		Assert.Equal(new[] { "M01" }, lCompleted);
		RenrenorTriggerManager.RemoveEvent(dOnCompleted);

		// Completed but not collected, it keeps its slot over a restart.
		EndRun();
		StartDevice();
		pMission = Active("M01");
		Assert.True(pMission.Completed);
		Assert.False(pMission.WasRewardCollected());

		// Collecting pays the saved reward into the wallet and frees the slot for the next mission.
		int iSoft = Wallet.CurrentSoftCurrency;
		pMission.DoCollect();
		Assert.Equal(iSoft + 150, Wallet.CurrentSoftCurrency);
		Assert.DoesNotContain(pMission, MissionManager.ActiveMissions);
		Assert.Equal(2, MissionManager.ActiveMissions.Count);
		StartRun();
		Assert.Equal(3, MissionManager.ActiveMissions.Count);
		Assert.DoesNotContain(pMission, MissionManager.ActiveMissions);
		EndRun();
		StartDevice();
		Assert.Null(Active("M01"));
		Assert.Equal(3, MissionManager.ActiveMissions.Count);
	}

	[Fact]
	public void RepeatableMissionsFillTheSlotsOnceTheOthersAreDoneAndAllComeBackWhenAllAreCollected()
	{
		// A player who has collected every non-repeatable mission.
		List<Mission.Data> lDone = Enumerable.Range(1, 10).Select(i => new Mission.Data("M" + i.ToString("00"), true, 1f, null, true, new Dictionary<string, string>())).ToList();
		MissionManager.Data.Save(lDone, new List<Mission.Data>());
		StartDevice();
		StartRun();
		Assert.Equal(new[] { "R01", "R02", "R03" }, MissionManager.ActiveMissions.Select(m => m.ID));

		// R02 counts the coins of one run only: a run ending short of 200 starts the next from zero.
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnItemObtained, ITEM_TYPE.SoftCurrency, 150);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnItemObtained, ITEM_TYPE.HardCurrency, 100);
		Assert.Equal(0.75f, Active("R02").Percentage);
		EndRun();
		StartRun();
		Assert.Equal(0f, Active("R02").Percentage);

		Run(499);
		Assert.False(Active("R01").Completed);
		Run(500);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnItemObtained, ITEM_TYPE.SoftCurrency, 200);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.DoubleCoins);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.DoubleCoins);
		Assert.All(MissionManager.ActiveMissions, m => Assert.True(m.Completed, m.ID));
		EndRun();

		int iSoft = Wallet.CurrentSoftCurrency;
		foreach (Mission pMission in MissionManager.ActiveMissions.ToArray())
		{
			pMission.DoCollect();
		}
		Assert.Equal(iSoft + 300, Wallet.CurrentSoftCurrency);
		Assert.Empty(MissionManager.ActiveMissions);

		// With every repeatable collected, the next run offers all three again from the start.
		StartRun();
		Assert.Equal(new[] { "R01", "R02", "R03" }, MissionManager.ActiveMissions.Select(m => m.ID));
		Assert.All(MissionManager.ActiveMissions, m => Assert.False(m.Completed || m.WasRewardCollected() || m.Percentage > 0f, m.ID));
	}

	#endregion
	#region Collectables

	private static Collectable Collectable(string sId)
	{
		return CollectableManager.AllCollectables.Single(c => c.ID == sId);
	}

	private static string[] Counting()
	{
		return CollectableManager.AllCollectables.Where(c => c.enabled).Select(c => c.ID).ToArray();
	}

	[Fact]
	public void CollectablesUnlockOneAtATimePerCategoryByTheTotalDistanceRunAndStaySaved()
	{
		List<string> lUnlocked = new List<string>();
		List<string> lRemaining = new List<string>();
		Action<Collectable> dOnUnlocked = c => lUnlocked.Add(c.ID);
		Action<Collectable, int> dOnNear = (c, i) => lRemaining.Add(c.ID + " " + i);
		CollectableManager.OnCollectableCompleted += dOnUnlocked;
		CollectableManager.OnCollectableAlmostCompleted += dOnNear;
		try
		{
			// Only the first picture (1000 m) and the first wallpaper (3000 m) count the way.
			StartDevice();
			StartRun();
			Assert.Equal(new[] { "P01", "W01" }, Counting());
			Run(600);
			Assert.Equal(0.6f, Collectable("P01").Progress, 3);
			Assert.Equal(0.2f, Collectable("W01").Progress, 3);
			EndRun();
			Assert.Equal(600, Profile.TotalRun);

			// The total of all runs unlocks P01, and the next picture takes its place.
			StartDevice();
			StartRun();
			Run(399);
			Assert.Empty(lUnlocked);
			Run(400);
			Assert.Equal(new[] { "P01" }, lUnlocked);
			Assert.True(Collectable("P01").Completed);
			Assert.True(CollectableManager.Instance.HasNewCollectables());
			Assert.Equal(new[] { "P02", "W01" }, Counting());
			EndRun();

			StartDevice();
			Assert.True(Collectable("P01").Completed);
			Assert.False(Collectable("P01").Notified);
			StartRun();
			Assert.Equal(new[] { "P02", "W01" }, Counting());
			Run(2000);
			Assert.Equal(new[] { "P01", "W01" }, lUnlocked);
			Assert.Equal(0.6f, Collectable("P02").Progress, 3);
			Assert.Equal(new[] { "P02", "W02" }, Counting());

			// The HUD shows the metres left to the next collectable from these reports.
			Assert.Equal(new[] { "P01 400", "W01 2400" }, lRemaining.Take(2));
		}
		finally
		{
			CollectableManager.OnCollectableCompleted -= dOnUnlocked;
			CollectableManager.OnCollectableAlmostCompleted -= dOnNear;
		}
	}

	#endregion
	#region Achievements

	[Fact]
	public void AchievementsReportProgressTowardTheirObjectiveAndKeepEachUnlockOnce()
	{
		// RenrenorDirect with its game center, as the boot scene holds it; the plugin node hands the
		// achievements file to the manager RenrenorDirect gives.
		StartDevice();
		GameObject goDirect = new GameObject("RenrenorDirect");
		goDirect.AddComponent<RenrenorDirect>();
		new GameObject("RenrenorSocialGameCenter").AddComponent<RenrenorSocialGameCenter>().transform.SetParent(goDirect.transform);
		new GameObject("PowerupAchievements").AddComponent<PowerupAchievementsHandler>();
		RenrenorAchievementsManager pManager = RenrenorDirect.Achievements;
		pManager.Initialize(GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.Achievements));
		Assert.True(pManager.Initialized);
		IRenrenorAchievement[] vAchievements = pManager.Achievements.Values.ToArray();
		Assert.Equal(6, vAchievements.Length);

		List<string> lReports = new List<string>();
		Action<RenrenorTriggerEvent> dOnReport = e => lReports.Add(e.GetParam<RenrenorAchievement>(0).Id + " " + e.GetParam<float>(1).ToString("0.###"));
		RenrenorTriggerManager.AddEvent("OKTLIB_ON_ACHIEVEMENT_UNLOCKED", dOnReport);
		try
		{
			// Events without an objective unlock at once: the run's start, a mission completed.
			StartRun();
			for (int i = 0; i < 3; i++)
			{
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, PowerUpName.Magnetic);
			}
			Assert.Equal(new[] { "first_run 1", "first_mission 1" }, lReports);

			// Counted events report their share of the objective, up to a full unlock.
			lReports.Clear();
			PowerupData.JsonSerializer.Item pMagnet = new PowerupData.JsonSerializer.Item(PowerUpName.Magnetic, 1, 0);
			pMagnet.AddItemLevel(1);
			pMagnet.AddItemLevel(1);
			Run(250);
			Run(600);
			Run(700);
			Assert.Equal(new[] { "super_magnet 0.667", "super_magnet 1", "run_500 0.5", "run_2000 0.125", "run_500 1", "run_2000 0.3", "run_500 1", "run_2000 0.35" },
				lReports.Where(r => !r.StartsWith("first_mission")));
		}
		finally
		{
			// The achievements stay listening after their manager is gone.
			RenrenorTriggerManager.RemoveEvent(dOnReport);
			foreach (IRenrenorAchievement pAchievement in vAchievements)
			{
				RenrenorTriggerManager.RemoveEvent(pAchievement.EventName, pAchievement.OnEventTriggered);
			}
		}

		// Only full unlocks are kept, each once, in the order they came.
		Assert.Equal("first_run first_mission super_magnet run_500", PlayerPrefs.GetString("ACHIEVEMENTS"));
	}

	#endregion
	#region Tutorial

	[Fact]
	public void ATutorialTriggerOpensTheGroupItsConditionsSelectUntilTheGroupIsCompleted()
	{
		// A new player on the menu, under the UI root the popups open in.
		StartDevice();
		UIRoot.list.Clear();
		UIPopupManager.ClearInstance();
		new GameObject("UIRoot").AddComponent<UIRoot>();
		GameObject goCamera = new GameObject("UICamera");
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<UIRenrenorCamera>();
		new GameObject("TutorialTriggerer").AddComponent<TutorialTriggerer>();
		EngineHost.RunFrame();

		// The platform trigger's parameter picks the group; the popup starts at its first step.
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, new object[] { "GetStartTutorial_Part2" });
		EngineHost.RunFrames(2);
		Assert.Equal("GetStartTutorial_Part2 1", Tutorial.GetRunningName());
		Tutorial.FinishStep();
		Assert.Equal("GetStartTutorial_Part2 2", Tutorial.GetRunningName());
		EngineHost.RunSeconds(1f);
		Assert.False(Tutorial.IsRunning());
		Assert.True(Profile.IsTutorialCompleted("GetStartTutorial_Part2"));

		// A completed group is not opened again.
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, new object[] { "GetStartTutorial_Part2" });
		EngineHost.RunFrames(2);
		Assert.False(Tutorial.IsRunning());

		// The store's upgrade tutorial needs the Upgrade tab and, through RenrenorEval, an upgrade
		// the wallet can pay for.
		Solmevio.Patterns.SingletonClass<PowerupDataManager>.Instance.LoadXmlData();
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStoreChangeTab, StorePopup.SECTION.Upgrade);
		EngineHost.RunFrames(2);
		Assert.False(Tutorial.IsRunning());
		Wallet.AddSoft(100000);
		Wallet.AddHard(1000);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStoreChangeTab, StorePopup.SECTION.Consumable);
		EngineHost.RunFrames(2);
		Assert.False(Tutorial.IsRunning());
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStoreChangeTab, StorePopup.SECTION.Upgrade);
		EngineHost.RunFrames(2);
		Assert.Equal("StoreUpgrade 1", Tutorial.GetRunningName());
	}

	#endregion
}
