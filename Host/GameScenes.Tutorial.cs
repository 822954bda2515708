// The Host's part of the Unity player for a new player's first run: the intro window's timings
// (its Spine animation plays for INTRO_SECONDS and then waits for a tap; held for a second it is
// skipped) and the tutorial platforms the GameplayTutorial segment's track starts with (BalanceInfo.xml),
// whose trigger lines start the tutorial's steps (TutorialTriggers.xml) and on which PlatformPickup.xml
// puts an obstacle to jump over and coins to grab.
using UnityEngine;

public static partial class GameScenes
{
	#region Tutorial

	private const float INTRO_SECONDS = 3f;

	/// <summary>
	/// The intro window's prefab (called once from Setup).
	/// </summary>
	private static void RegisterIntroPrefab()
	{
		PlayIntroWindow pIntro = LoadPanelPlaceholder<PlayIntroWindow>(UIWindowManager.RESOURCE_PATH);
		SetField(pIntro, "m_fFinishTime", INTRO_SECONDS);
		SetField(pIntro, "m_fHoldSkip", 1f);
		SetField(pIntro, "m_fFadeoutDuration", 0.5f);
	}

	/// <summary>
	/// The tutorial platforms: on the first the start of the steps and an obstacle, on the second the
	/// coins and, at its end, the last step. Called while the Gameplay scene is built, after the
	/// platform manager.
	/// </summary>
	private static void BuildTutorialPlatforms()
	{
		PlatformPrefabManager pPrefabs = Object.FindObjectOfType<PlatformPrefabManager>();
		PlatformPosition pJump = CreateFlatPlatform("PlatformTutorialJump", PLATFORM_WIDTH);
		AddTutorialTrigger(pJump.gameObject, 2f, "GetStartTutorial_Part1");
		PlatformPosition pCoins = CreateFlatPlatform("PlatformTutorialCoins", PLATFORM_WIDTH);
		AddTutorialTrigger(pCoins.gameObject, 2f, "GetStartTutorial_Part2");
		AddTutorialTrigger(pCoins.gameObject, PLATFORM_WIDTH - 2f, "GetStartTutorial_Part7");
		pPrefabs.PlatformPrefabConfigList.Add(new PlatformPrefabManager.PlatformPrefabConfig(pJump.PlatformName, pJump, 2));
		pPrefabs.PlatformPrefabConfigList.Add(new PlatformPrefabManager.PlatformPrefabConfig(pCoins.PlatformName, pCoins, 2));
	}

	private static void AddTutorialTrigger(GameObject goPlatform, float fX, string sTutorial)
	{
		AddTriggerLine(goPlatform, sTutorial, fX).AddComponent<PlatformTriggerTutorial>().m_sTutorialParam = sTutorial;
	}

	#endregion
}
