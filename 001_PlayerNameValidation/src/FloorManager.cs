using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// Keeps the floor new platforms are built on and the rules for floor transitions: an elevator or a
/// portal (each one a transition to a special floor) is shown only in normal play on a theme floor,
/// with no transition running, and at least TRANSITION_INTERVAL along the run after the previous
/// one or after the way back from a special floor. The player entering a transitor goes to the next
/// special floor (a dash ends there, and nothing hurts the player on the way in); finishing that
/// floor's mode, won or lost, takes the player back to the floor left.
/// </summary>
public static class FloorManager
{
	#region Members
	/// <summary>Run units (world x) between two shown elevators or portals.</summary>
	public const float TRANSITION_INTERVAL = 250f;

	private static readonly Platform.Floor[] SPECIAL_FLOORS = { Platform.Floor.Special_1, Platform.Floor.Special_2, Platform.Floor.Special_3 };

	private static Platform.Floor s_eCurrentFloor = Platform.Floor.Default;
	private static float s_fLastTransitionX;
	private static int s_iNextSpecialFloor;
	#endregion

	static FloorManager()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameReset += OnGameReset;
		PlatformTransitorTrigger.OnTransitorEnter += OnTransitorEnter;
	}

	public static Platform.Floor CurrentFloor
	{
		get { return s_eCurrentFloor; }
		set { s_eCurrentFloor = value; }
	}

	#region Elevators and portals
	public static bool AllowedToShowElevator(ExtensionActivator pActivator)
	{
		return AllowedToShowTransition(pActivator.cachedTransform.position.x);
	}

	/// <summary>
	/// Checked at the player's position, as the portal goes ahead of the player.
	/// </summary>
	public static bool AllowedToShowModPortal(Vector3 vPlayerPosition)
	{
		return AllowedToShowTransition(vPlayerPosition.x);
	}

	public static void ElevatorShowed(ExtensionActivator pActivator)
	{
		ElevatorShowed(pActivator.cachedTransform.position);
	}

	public static void ElevatorShowed(Vector3 vPosition)
	{
		s_fLastTransitionX = Mathf.Max(s_fLastTransitionX, vPosition.x);
	}

	private static bool AllowedToShowTransition(float fX)
	{
		if (!GameCycle.IsNormalMode || !IsIdle())
		{
			return false;
		}
		PlatformThemeManager pThemes = SingletonComponent<PlatformThemeManager>.Instance;
		if (pThemes != null && !pThemes.IsTheme(s_eCurrentFloor))
		{
			return false;
		}
		return fX - s_fLastTransitionX >= TRANSITION_INTERVAL;
	}

	private static bool IsIdle()
	{
		return FloorTransition.Instance == null || FloorTransition.GetTransitionState() == FloorTransition.TransitionState.None;
	}
	#endregion

	#region Special floors
	public static void FinishModWithFail()
	{
		ReturnFromMod();
	}

	public static void FinishModWithVictory()
	{
		ReturnFromMod();
	}

	private static void ReturnFromMod()
	{
		if (!GameCycle.IsSpecialMode || FloorTransition.Instance == null || !IsIdle())
		{
			return;
		}
		ElevatorShowed(GameManager.Player.Transform.position);
		FloorTransition.StartTransition(FloorTransition.GetTransitionNext());
	}

	private static void OnTransitorEnter(GameObject pTransitor, Collider pCollider)
	{
		if (pCollider == null || pCollider.GetComponentInParent<RunnerPlayer>() == null)
		{
			return;
		}
		if (!GameCycle.IsNormalMode || FloorTransition.Instance == null || !IsIdle())
		{
			return;
		}
		RunnerPlayer pPlayer = pCollider.GetComponentInParent<RunnerPlayer>();
		foreach (Dash pDash in pPlayer.GetComponentsInChildren<Dash>())
		{
			pDash.Deactivate();
		}
		pPlayer.PowerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, 0f, 1f);
		Platform.Floor eFloor = SPECIAL_FLOORS[s_iNextSpecialFloor];
		s_iNextSpecialFloor = (s_iNextSpecialFloor + 1) % SPECIAL_FLOORS.Length;
		FloorTransition.StartTransition(eFloor);
	}

	/// <summary>
	/// A reset (a retry, or a new run after one was left) keeps nothing of a special floor: its judge
	/// stops and its reward is forgotten, a transition on the way ends where it is, giving the control
	/// back, and the floor's motor no longer blocks the jump (the theme manager's reset puts the
	/// track back on the first theme floor).
	/// </summary>
	private static void OnGameReset()
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer == null)
		{
			return;
		}
		GameModeJudge pJudge = GameManager.LastSpecialGameJudge;
		if (pJudge != null)
		{
			pJudge.PauseJudge();
			GameManager.LastSpecialGameJudge = null;
		}
		if (FloorTransition.Instance != null && !IsIdle())
		{
			FloorTransition.Instance.StopAllCoroutines();
			FloorTransition.Instance.FinishTransition();
		}
		pPlayer.MovementMotor.BlockJump = false;
	}

	/// <summary>
	/// Each run starts counting from the player's start and with the first special floor. The portals
	/// the spawners' pre-fill put on the new track (it bypasses the spawn rules) are taken back, so the
	/// first one shows TRANSITION_INTERVAL along the run.
	/// </summary>
	private static void OnGameInit(GameMode eMode)
	{
		RunnerPlayer pPlayer = GameManager.Player;
		s_fLastTransitionX = pPlayer != null ? pPlayer.Transform.position.x : 0f;
		s_iNextSpecialFloor = 0;
		foreach (LevelObjectSpawner pSpawner in Object.FindObjectsOfType<LevelObjectSpawner>())
		{
			if (pSpawner.SpawnRule is SpawnRulePortalToMode)
			{
				pSpawner.SpawnRule.DespawnAll();
				pSpawner.ObjectQueue.Clear();
			}
		}
	}
	#endregion
}
