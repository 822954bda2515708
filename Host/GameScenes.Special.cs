// The Host's part of the Unity player for the special floors, the mini-games a portal on the track
// leads to: the portal and its spawner, each floor's platforms (a start piece with the start line
// where the player is put, loop pieces and a finish piece with the finish line; the selector named
// as the floor's mode lays them out), the judges' and motors' settings, and the HUD's transition
// message that shows the medal's reward on the way back.
//   Special_1, the 100 m dash: taps speed the runner up (TapToMoveMotor), against the clock (TimeoutJudge).
//   Special_2, the long jump: a jump at the board, held to push up while the battery lasts
//              (LongJumpMotor); the landing ends it, the length gives the medal (LongJumpJudge).
//   Special_3, the hurdles: 100 m with a hurdle on each loop piece (PlatformPickup.xml), timed (HurdlesJudge).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScenes
{
	#region Special floors

	private const string START_LINE_MESSAGE = "OnStartTrigger";
	private const string FINISH_LINE_MESSAGE = "OnEnterFinishTrigger";

	/// <summary>
	/// One special floor's track, in run units; the start line and finish line are x on their pieces.
	/// </summary>
	private class SpecialTrack
	{
		public Platform.Floor Floor;
		public string Name;
		public float StartWidth;
		public float StartLine;
		public float LoopWidth;
		public int LoopCount;
		public float FinishWidth;
		public float FinishLine;
		public bool LoopCoin;
	}

	// Dash and hurdles: 2 after the start line, 4 loops of 22, 10 to the finish line: 100 m. The long
	// jump's loops are the landing pit after the board. The finish pieces are long enough to run out
	// the way back (a transition lasts 4 seconds).
	private static readonly SpecialTrack[] SPECIAL_TRACKS =
	{
		new SpecialTrack { Floor = Platform.Floor.Special_1, Name = "Dash", StartWidth = 14f, StartLine = 12f, LoopWidth = 22f, LoopCount = 4, FinishWidth = 60f, FinishLine = 10f, LoopCoin = true },
		new SpecialTrack { Floor = Platform.Floor.Special_2, Name = "LongJump", StartWidth = 40f, StartLine = 38f, LoopWidth = 25f, LoopCount = 4, FinishWidth = 60f, FinishLine = 10f, LoopCoin = false },
		new SpecialTrack { Floor = Platform.Floor.Special_3, Name = "Hurdles", StartWidth = 14f, StartLine = 12f, LoopWidth = 22f, LoopCount = 4, FinishWidth = 60f, FinishLine = 10f, LoopCoin = false },
	};

	/// <summary>
	/// The HUD's transition message: a start root shown on the way to a special floor, and a finish
	/// root whose label the transition manager fills with the last special judge's reward on the way back.
	/// </summary>
	private static void RegisterSpecialFloorPanels()
	{
		GameplayHUDWindow pHud = Resources.Load<GameObject>(UIWindowManager.RESOURCE_PATH + typeof(GameplayHUDWindow).Name).GetComponent<GameplayHUDWindow>();
		GameObject goTransition = AddChild(pHud.gameObject, "Transition");
		UITransitionManager pTransition = goTransition.AddComponent<UITransitionManager>();
		pTransition.m_UIStartRoot = AddChild(goTransition, "Start");
		pTransition.m_UIStartRoot.SetActive(false);
		pTransition.m_UIFinishRoot = AddChild(goTransition, "Finish");
		pTransition.m_LabelResults = AddChild(pTransition.m_UIFinishRoot, "results").AddComponent<UILabel>();
		pTransition.m_UIFinishRoot.SetActive(false);
	}

	/// <summary>
	/// The special floors' platforms and selectors, the hurdle, the judges' medal limits, the motors'
	/// settings and the portal spawner. Called while the Gameplay scene is built, after the platform
	/// and object managers, the judges and the player.
	/// </summary>
	private static void BuildSpecialFloors()
	{
		PlatformPrefabManager pPrefabs = Object.FindObjectOfType<PlatformPrefabManager>();
		List<PlatformSelector> lSelectors = (List<PlatformSelector>)GetField(pPrefabs, "m_SelectorList");
		foreach (SpecialTrack pTrack in SPECIAL_TRACKS)
		{
			SequencialPlatformSelector pSelector = AddChild(pPrefabs.gameObject, pTrack.Floor + "Selector").AddComponent<SequencialPlatformSelector>();
			pSelector.level = pTrack.Floor.ToString();
			pSelector.m_StartPlatform = pTrack.Name + "Start";
			pSelector.m_LoopPlatform = pTrack.Name + "Loop";
			pSelector.m_FinishPlatform = pTrack.Name + "Finish";
			pSelector.m_LoopPlatformAmount = pTrack.LoopCount;
			lSelectors.Add(pSelector);
			pPrefabs.PlatformPrefabConfigList.Add(new PlatformPrefabManager.PlatformPrefabConfig(pSelector.m_StartPlatform, CreateSpecialStart(pTrack), 1));
			pPrefabs.PlatformPrefabConfigList.Add(new PlatformPrefabManager.PlatformPrefabConfig(pSelector.m_LoopPlatform, CreateSpecialLoop(pTrack), pTrack.LoopCount + 1));
			pPrefabs.PlatformPrefabConfigList.Add(new PlatformPrefabManager.PlatformPrefabConfig(pSelector.m_FinishPlatform, CreateSpecialFinish(pTrack), 1));
		}

		PlatformInteractionObject pHurdle = CreateObstacle("Hurdle");
		pHurdle.m_Type = Platform.InteractionObject.Hurdles;
		((BoxCollider)pHurdle.GetComponent<Collider>()).size = new Vector3(0.3f, 1f, 1f);
		Object.FindObjectOfType<PlatformObjectManager>().InteractionObjectList.Add(new PlatformObjectManager.InteractionObject("Hurdle", pHurdle, 6));

		// Timed floors: the dash has 20 seconds (medals at 60/80/90% of them); the hurdles' judge (found
		// by its own type, as the dash's TimeoutJudge is a HurdlesJudge too) gives medals by seconds.
		Object.FindObjectOfType<TimeoutJudge>().Timeout = 20f;
		HurdlesJudge pHurdles = System.Array.Find(Object.FindObjectsOfType<HurdlesJudge>(), j => j.GetType() == typeof(HurdlesJudge));
		pHurdles.GoldMedal = 10.5f;
		pHurdles.SilverMedal = 12f;
		pHurdles.BronzeMedal = 14f;
		LongJumpJudge pLongJump = Object.FindObjectOfType<LongJumpJudge>();
		// Long jump lengths: a plain jump glides about 32 units, a jump held while the battery lasts 60.
		pLongJump.BronzeMedal = 20f;
		pLongJump.SilverMedal = 35f;
		pLongJump.GoldMedal = 50f;

		// A tap adds 3 to the speed, which falls by 1 a second, between 4 and 14.
		TapToMoveMotor pTapToMove = Object.FindObjectOfType<TapToMoveMotor>();
		pTapToMove.MotorVelocity = new Range(4f, 14f);
		pTapToMove.TapSpeed = 3f;

		BuildPortalSpawner();
	}

	/// <summary>
	/// Portals stand at the far platform of the theme floors once the floor manager allows one (a
	/// trigger six units high, which the runner cannot jump over); entering one is a transitor.
	/// </summary>
	private static void BuildPortalSpawner()
	{
		GameObject goPortal = EngineHost.CreatePrefab("ModPortal");
		BoxCollider pCollider = goPortal.AddComponent<BoxCollider>();
		pCollider.isTrigger = true;
		pCollider.center = new Vector3(0f, 3f, 0f);
		pCollider.size = new Vector3(1f, 6f, 2f);
		goPortal.AddComponent<ObjectSpawnItem>();
		goPortal.AddComponent<ModPortal>();
		goPortal.AddComponent<PlatformTransitorTrigger>();

		GameObject goSpawner = new GameObject("ModPortals");
		GameObject goRule = AddChild(goSpawner, "Portal");
		AddChild(goRule, "StartSpawnArea");
		AddChild(goRule, "EndSpawnArea");
		SpawnRulePortalToMode pRule = goRule.AddComponent<SpawnRulePortalToMode>();
		pRule.AmIAPortal = true;
		pRule.FloorType = THEME_FLOORS;
		pRule.ObjectPrefab = new[] { goPortal };

		LevelObjectSpawner pSpawner = goSpawner.AddComponent<LevelObjectSpawner>();
		pSpawner.MaxQueueAmount = 2;
		pSpawner.SpawnRule = pRule;
	}

	/// <summary>
	/// The start piece: the player is put at its mark, two units in, and crosses the start line.
	/// </summary>
	private static PlatformPosition CreateSpecialStart(SpecialTrack pTrack)
	{
		InitModPlatformPosition pStart = CreatePlatform<InitModPlatformPosition>(pTrack.Name + "Start", Platform.Size.Normal, pTrack.StartWidth, new[] { pTrack.Floor });
		AddGround(pStart.gameObject, 0f, pTrack.StartWidth, 0f, 1f);
		pStart.PlayerPositionGO = AddChild(pStart.gameObject, "PlayerPosition");
		pStart.PlayerPositionGO.transform.localPosition = new Vector3(2f, 0.05f, 0f);
		AddTriggerLine(pStart.gameObject, "StartLine", pTrack.StartLine).AddComponent<TriggerMessage>().m_sMessage = START_LINE_MESSAGE;
		return pStart;
	}

	/// <summary>
	/// A loop piece, with a coin (ScoreOnTrigger) in the runner's way on the dash.
	/// </summary>
	private static PlatformPosition CreateSpecialLoop(SpecialTrack pTrack)
	{
		PlatformPosition pLoop = CreatePlatform<PlatformPosition>(pTrack.Name + "Loop", Platform.Size.Normal, pTrack.LoopWidth, new[] { pTrack.Floor });
		AddGround(pLoop.gameObject, 0f, pTrack.LoopWidth, 0f, 1f);
		if (pTrack.LoopCoin)
		{
			AddScoreOnTrigger(pLoop.gameObject, "Coin", pTrack.LoopWidth / 2f, ITEM_TYPE.SoftCurrency);
		}
		return pLoop;
	}

	/// <summary>
	/// The finish piece: the finish line, and a gem (ScoreOnTrigger) just after it.
	/// </summary>
	private static PlatformPosition CreateSpecialFinish(SpecialTrack pTrack)
	{
		FinishModPlatformPosition pFinish = CreatePlatform<FinishModPlatformPosition>(pTrack.Name + "Finish", Platform.Size.Normal, pTrack.FinishWidth, new[] { pTrack.Floor });
		AddGround(pFinish.gameObject, 0f, pTrack.FinishWidth, 0f, 1f);
		AddTriggerLine(pFinish.gameObject, "FinishLine", pTrack.FinishLine).AddComponent<TriggerMessage>().m_sMessage = FINISH_LINE_MESSAGE;
		AddScoreOnTrigger(pFinish.gameObject, "Gem", pTrack.FinishLine + 2f, ITEM_TYPE.HardCurrency);
		return pFinish;
	}

	/// <summary>
	/// A trigger line across the track at fX, for the component that acts when the runner crosses it.
	/// </summary>
	private static GameObject AddTriggerLine(GameObject goPlatform, string sName, float fX)
	{
		GameObject goLine = AddChild(goPlatform, sName);
		goLine.transform.localPosition = new Vector3(fX, 3f, 0f);
		BoxCollider pCollider = goLine.AddComponent<BoxCollider>();
		pCollider.isTrigger = true;
		pCollider.size = new Vector3(0.5f, 6f, 2f);
		return goLine;
	}

	private static void AddScoreOnTrigger(GameObject goPlatform, string sName, float fX, ITEM_TYPE eType)
	{
		GameObject goItem = AddChild(goPlatform, sName);
		goItem.transform.localPosition = new Vector3(fX, 1f, 0f);
		SphereCollider pCollider = goItem.AddComponent<SphereCollider>();
		pCollider.isTrigger = true;
		pCollider.radius = 0.5f;
		ScoreOnTrigger pScore = goItem.AddComponent<ScoreOnTrigger>();
		pScore.targetTag = "Player";
		pScore.score = 1;
		pScore.ItemType = eType;
	}

	#endregion
}
