using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solmevio.Patterns;
using UnityEngine;
using Xunit;

// The run's rules through the game's own classes, without the Host: the level by distance and the
// platform and power-up draws of BalanceInfo, the power-up spots' cooldown, the judges' medals, and
// what costs a life or ends a run. Random draws start from a fixed seed.
public class RunRulesTests : EngineTest
{
	public RunRulesTests()
	{
		EngineHost.ResourceFolders.Add(s_sResources);
		SingletonClass<BalanceDataManager>.Instance.LoadXml(File.ReadAllText(Path.Combine(s_sResources, "GameSettings", "BalanceInfo.xml")), true);
		SingletonClass<PowerupDataManager>.Instance.LoadXmlData();
		UnityEngine.Random.InitState(7);
	}

	public override void Dispose()
	{
		base.Dispose();
		EngineHost.ResourceFolders.Remove(s_sResources);
	}

	#region Helpers

	private static BalanceData Balance
	{
		get { return SingletonClass<BalanceDataManager>.Instance.BalanceData; }
	}

	// A run's manager with its runner (a body that moves): what the judges and the power-up
	// controller ask for.
	private static RunnerPlayer CreateRun()
	{
		GameObject goPlayer = new GameObject(GameScenes.PLAYER_NAME);
		goPlayer.AddComponent<Rigidbody>().isKinematic = true;
		goPlayer.AddComponent<CapsuleCollider>();
		goPlayer.AddComponent<Health>();
		goPlayer.AddComponent<MovementMotor>();
		RunnerPlayer pPlayer = goPlayer.AddComponent<RunnerPlayer>();
		new GameObject("GameManager").AddComponent<GameManager>().player = pPlayer;
		return pPlayer;
	}

	// A judge started by the track's start line, given its protected entry points.
	private class Hurdles : HurdlesJudge
	{
		public void Cross()
		{
			StartJudge();
			OnStartTriggerEnter();
		}
	}

	private class LongJump : LongJumpJudge
	{
		public void Cross()
		{
			StartJudge();
			OnStartTriggerEnter();
		}
	}

	private static int Count(IEnumerable<string> lNames, string sName)
	{
		return lNames.Count(s => s == sName);
	}

	#endregion
	#region Levels and draws

	[Fact]
	public void TheLevelGoesUpOneAtATimeAsTheDistancePassesItsEndAndStaysAtTheLast()
	{
		CreateRun();
		LevelManager pLevels = new GameObject("LevelManager").AddComponent<LevelManager>();
		EngineHost.RunFrame();
		Assert.Equal(0, pLevels.CurrentLevelIdx);
		// Level 0 of the default rule lasts to 300 m with gaps of 1.5 to 2.5 between platforms.
		Assert.Equal(300, LevelManager.CurrentLevel.MinDistance);
		Assert.All(Enumerable.Range(0, 50).Select(i => pLevels.GetPlatformDistance()), f => Assert.InRange(f, 1.5f, 2.5f));

		GameManager.PlayerDistance(299);
		Assert.Equal(0, pLevels.CurrentLevelIdx);
		GameManager.PlayerDistance(300);
		Assert.Equal(1, pLevels.CurrentLevelIdx);
		// Level 1 ends at 800 m and level 2 at 1500 m: from 400 m to 2000 m at once is one level up.
		GameManager.PlayerDistance(400);
		GameManager.PlayerDistance(2000);
		Assert.Equal(2, pLevels.CurrentLevelIdx);
		GameManager.PlayerDistance(2001);
		GameManager.PlayerDistance(5000);
		GameManager.PlayerDistance(9000);
		Assert.Equal(3, pLevels.CurrentLevelIdx);
		Assert.Equal(3000, LevelManager.CurrentLevel.MinDistance);
	}

	[Fact]
	public void PlatformsAndPowerUpsAreDrawnByTheWeightsOfTheLevel()
	{
		SpawnSelector pPlatforms = Balance.PlatformSpawnSelector;
		Assert.Equal("Default", pPlatforms.CurrentSelectorRule.Name);
		// Flat, gap and high platforms weigh 5, 3 and 1 at the first level, 2, 3 and 4 at the last.
		string[] vFirst = Enumerable.Range(0, 900).Select(i => pPlatforms.GetNext(0)).ToArray();
		string[] vLast = Enumerable.Range(0, 900).Select(i => pPlatforms.GetNext(3)).ToArray();
		Assert.InRange(Count(vFirst, "PlatformFlat"), 430, 570);
		Assert.InRange(Count(vFirst, "PlatformGap"), 230, 370);
		Assert.InRange(Count(vFirst, "PlatformHigh"), 60, 140);
		Assert.InRange(Count(vLast, "PlatformFlat"), 140, 260);
		Assert.InRange(Count(vLast, "PlatformHigh"), 330, 470);

		// A new player's rule has no high platforms at first.
		pPlatforms.ChangeRuleName("NewbiePlayer");
		Assert.Equal(0, Count(Enumerable.Range(0, 300).Select(i => pPlatforms.GetNext(0)), "PlatformHigh"));
		pPlatforms.ResetRuleName();

		// The power-up spots draw among the three track power-ups.
		string[] vPowerups = Enumerable.Range(0, 300).Select(i => Balance.PowerupSpawnSelector.GetNext(0)).ToArray();
		Assert.Equal(new[] { "PowerupDoubleCoins", "PowerupInvulnerability", "PowerupMagnetic" }, vPowerups.Distinct().OrderBy(s => s, StringComparer.Ordinal));
		Assert.InRange(Count(vPowerups, "PowerupMagnetic"), 90, 160);
	}

	[Fact]
	public void APowerUpSpotGetsAPowerUpOnlyOnceTheCooldownIsRunAndNotDuringASuperStart()
	{
		RunnerPlayer pPlayer = CreateRun();
		new GameObject("DistanceJudge").AddComponent<DistanceJudge>().JudgeModes = new[] { GameMode.Normal };
		new GameObject("LevelManager").AddComponent<LevelManager>();
		SuperStart pSuperStart = new GameObject("SuperStart").AddComponent<SuperStart>();
		PowerUpsController pPowerUps = pPlayer.gameObject.AddComponent<PowerUpsController>();
		pPowerUps.m_PowerupGOReference = new[] { new PowerUpsController.PowerupReference { m_PowerUpName = PowerUpName.SuperStart, m_PowerupGameObject = pSuperStart } };
		EngineHost.RunFrame();

		// From the run's start the default rule waits 150 to 300 m.
		pPowerUps.DefineNextSpawnPowerupDistance(0f);
		Assert.False(pPowerUps.ShouldSpawnPowerup(new Vector3(150f, 0f, 0f)));
		Assert.True(pPowerUps.ShouldSpawnPowerup(new Vector3(301f, 0f, 0f)));
		pSuperStart.enabled = true;
		Assert.False(pPowerUps.ShouldSpawnPowerup(new Vector3(301f, 0f, 0f)));
		pSuperStart.enabled = false;

		// A power-up placed starts the cooldown again from its spot.
		Assert.StartsWith("Powerup", pPowerUps.GetSpawnPowerupName(new Vector3(301f, 0f, 0f)));
		Assert.False(pPowerUps.ShouldSpawnPowerup(new Vector3(450f, 0f, 0f)));
		Assert.True(pPowerUps.ShouldSpawnPowerup(new Vector3(602f, 0f, 0f)));
	}

	#endregion
	#region Medals

	[Fact]
	public void TheSpecialFloorsJudgesGiveMedalsByTimeOrLengthAndTheRunsJudgeNone()
	{
		RunnerPlayer pPlayer = CreateRun();
		Assert.Equal(GameModeJudge.ModeReward.Medal.None, new GameObject("DistanceJudge").AddComponent<DistanceJudge>().GetReward().MedalEarn);

		// Hurdles: gold in 0.6 s or less, silver in 0.8, bronze in 0.9; 100 more dash a medal.
		Hurdles pHurdles = new GameObject("Hurdles").AddComponent<Hurdles>();
		pHurdles.Cross();
		EngineHost.RunSeconds(0.7f);
		GameModeJudge.ModeReward pReward = pHurdles.GetReward();
		Assert.Equal(GameModeJudge.ModeReward.Medal.Silver, pReward.MedalEarn);
		Assert.Equal(200, pReward.IncreaseDash);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(GameModeJudge.ModeReward.Medal.None, pHurdles.GetReward().MedalEarn);

		// The timed dash: by the share of its 20 seconds used (60 %, 80 %, 90 %).
		TimeoutJudge pDash = new GameObject("Dash").AddComponent<TimeoutJudge>();
		pDash.ElapsedTime(12f);
		Assert.Equal(GameModeJudge.ModeReward.Medal.Gold, pDash.GetReward().MedalEarn);
		pDash.ElapsedTime(17f);
		Assert.Equal(GameModeJudge.ModeReward.Medal.Bronze, pDash.GetReward().MedalEarn);

		// The long jump: by the length from the board, more than 100, 200 or 300.
		LongJump pJump = new GameObject("LongJump").AddComponent<LongJump>();
		pJump.Cross();
		pPlayer.transform.position += new Vector3(250.5f, 0f, 0f);
		EngineHost.RunFrame();
		Assert.Equal(GameModeJudge.ModeReward.Medal.Silver, pJump.GetReward().MedalEarn);
		pPlayer.transform.position += new Vector3(60f, 0f, 0f);
		EngineHost.RunFrame();
		Assert.Equal(GameModeJudge.ModeReward.Medal.Gold, pJump.GetReward().MedalEarn);
	}

	#endregion
	#region Deaths

	[Fact]
	public void HitsCostLivesUntilNoneAreLeftAndAFallEndsTheRunWhateverTheLives()
	{
		// The lives are the Energy upgrade's value.
		int iLives = (int)SingletonClass<PowerupDataManager>.Instance.GetCurrentItemLevel(PowerUpName.Energy).ObsValue;
		Health pHealth = new GameObject("Runner").AddComponent<Health>();
		List<WayToDeath> lDeaths = new List<WayToDeath>();
		int iDamage = 0;
		pHealth.OnDeath += lDeaths.Add;
		pHealth.OnDamage += () => iDamage++;
		EngineHost.RunFrame();
		Assert.Equal(iLives, pHealth.Lives);

		// Hits while invincible cost nothing; a shield takes one hit.
		pHealth.Invincible = true;
		pHealth.OnHit();
		pHealth.Invincible = false;
		pHealth.IgnoreOneHit = true;
		pHealth.OnHit();
		Assert.Equal(iLives, pHealth.Lives);
		pHealth.OnHit();
		Assert.Equal(iLives - 1, pHealth.Lives);
		Assert.Equal(2, iDamage);
		for (int i = 1; i < iLives; i++)
		{
			Assert.Empty(lDeaths);
			pHealth.OnHit();
		}
		Assert.True(pHealth.Dead);
		Assert.Equal(new[] { WayToDeath.NoLives }, lDeaths);
		pHealth.OnHit();
		Assert.Equal(0, pHealth.Lives);

		// Falling below the track's floor ends the run at once, with every life left; the dead
		// runner stops, its distance no longer grows.
		GameObject goFaller = new GameObject("Faller");
		Rigidbody pBody = goFaller.AddComponent<Rigidbody>();
		Health pFalling = goFaller.AddComponent<Health>();
		goFaller.AddComponent<MovementMotor>();
		DistanceMonitor pDistance = goFaller.AddComponent<DistanceMonitor>();
		pDistance.initialPosition = new GameObject("Start").transform;
		pFalling.OnDeath += lDeaths.Add;
		EngineHost.RunFrame();
		pBody.useGravity = false;
		pBody.velocity = new Vector3(10f, 0f, 0f);
		EngineHost.RunSeconds(1f);
		pFalling.transform.position = new Vector3(pFalling.transform.position.x, GameManager.MinHeight - 0.1f, 0f);
		EngineHost.RunFrames(3);
		Assert.True(pFalling.Dead);
		Assert.Equal(0, pFalling.Lives);
		Assert.Equal(new[] { WayToDeath.NoLives, WayToDeath.PlatformFall }, lDeaths);
		int iDistance = pDistance.Distance;
		Assert.InRange(iDistance, 9, 11);
		EngineHost.RunSeconds(1f);
		Assert.Equal(iDistance, pDistance.Distance);
	}

	#endregion
}
