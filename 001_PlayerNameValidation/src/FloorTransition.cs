/*
 * Moves the player from one floor to another through a timed, coroutine-driven sequence and
 * restores gameplay afterwards. StartTransitionTo records the floor being left and switches
 * FloorManager.CurrentFloor. It then freezes charge consumption, the gameplay camera and usually
 * movement, and starts AnimatedTransition. That coroutine steps TransitionSt through its states,
 * plays the portal animation, switches the GameCycle mode, waits, and ends in FinishTransition,
 * which re-enables everything. Listeners follow progress through the static OnStateChanged event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Patterns;

public class FloorTransition : SingletonComponent<FloorTransition> 
{
	#region typedefs
	public enum TransitionState
	{
		None = 0,
		Initialized,
		ShowingUI,
		WaitingTransition,
		ClosingUI,
		Finished
	}
	#endregion

	#region vars
	/// <summary>
	/// Static and declared with new, so it hides any inherited member of that name and is shared by
	/// every instance. It fires on every assignment to TransitionSt, even when the value does not
	/// change.
	/// </summary>
	static new public event System.Action<TransitionState> OnStateChanged;
	/// <summary>
	/// Floors the player may keep moving in during a transition; if the list is null, movement is
	/// never disabled.
	/// </summary>
	public List<Platform.Floor> m_KeepMovingInFloor = null;
	public float invincibilityTime;

	private Platform.Floor m_eFloorToChange;
	private Platform.Floor m_eFloorFromChange;
	private bool m_bIsFromNormalMod = false;
	private TransitionState m_eState = TransitionState.None;

	MoveController moveController;
	Charge charge;
	PowerUpsController powerUpsController;
	
	protected Transform _cachedTransform;
	public Transform cachedTransform{
		get{
			if (this._cachedTransform == null) {
				this._cachedTransform = transform;
			}
			return this._cachedTransform;
		}
	}

	private GameMode eNewModeToChange;
	#endregion

	#region setter/getter
	public bool BIsFromNormalMod
	{
		get{ return this.m_bIsFromNormalMod; }
		set{ this.m_bIsFromNormalMod = value; }
	}
	public TransitionState TransitionSt
	{
		get{ return this.m_eState; }
		set{
			// The field is stored before notifying, so handlers that read GetTransitionState see
			// the new value.
			this.m_eState = value;
			if( OnStateChanged != null ){
				OnStateChanged(value);
			}
		}
	}
	#endregion

	#region init & update

	protected override void Awake()
	{
		base.Awake();
		// GameCycle events are static and outlive this object, so OnDestroy must remove this
		// handler.
		GameCycle.OnGameInit += OnGameInit;
		this.TransitionSt = TransitionState.None;
	}

	void Start ()
	{
		moveController = GameManager.Player.MoveController;
		charge = GameManager.Player.Charge;
		powerUpsController = GameManager.Player.PowerUpsController;
	}
	
	void OnDestroy ()
	{
		GameCycle.OnGameInit -= OnGameInit;
	}
	
	void OnEnable(){
	}

	void OnDisable(){
	}

	void FixedUpdate ()
	{
	}
	#endregion

	#region Custom methodsTransitionState
	public void StartTransitionTo(Platform.Floor eFloorTo)
	{

		this.m_eFloorToChange = eFloorTo;
		
		this.m_eFloorFromChange = FloorManager.CurrentFloor;
		FloorManager.CurrentFloor = eFloorTo;
		
		enabled = true;
		// True when the destination floor is not a PlatformThemeManager theme.
		this.BIsFromNormalMod = !SingletonComponent<PlatformThemeManager>.Instance.IsTheme( eFloorTo );
		
		this.charge.ConsumptionPaused = true;
		GameplayCamera.Instance.enabled = false;
		
		if( m_KeepMovingInFloor != null && !m_KeepMovingInFloor.Contains( m_eFloorFromChange) )
			moveController.enabled = false;

		eNewModeToChange = ParseModeFromFloor( eFloorTo );
		StartCoroutine( AnimatedTransition() );
	}

	GameMode ParseModeFromFloor(Platform.Floor eFloorTo){
		try{
			// Case-insensitive match of the floor's enum name against GameMode; a floor with no
			// matching mode falls through to Normal.
			return (GameMode)System.Enum.Parse(typeof(GameMode), eFloorTo.ToString(), true);
		}catch(System.Exception){
		}
		return GameMode.Normal;
	}

	private IEnumerator AnimatedTransition()
	{
		// One frame passes after Initialized so listeners can react before the animation starts.
		this.TransitionSt = TransitionState.Initialized;
		
		// Initialization 
		yield return null;

		yield return StartCoroutine( AnimatePlayerEnterPortal() );
		
		// Showing the animations for going to the other dimension
		this.TransitionSt = TransitionState.ShowingUI;

		// The mode change happens between ShowingUI and WaitingTransition, so OnGameModeChanged
		// handlers run while the state reads ShowingUI.
		GameCycle.ChangeGameMode(eNewModeToChange);

		// Wait until the move controller is in the world! (Could be a callback within transition manager)
		this.TransitionSt = TransitionState.WaitingTransition;
		// Scaled time, so this wait stretches if Time.timeScale is lowered.
		yield return new WaitForSeconds(2.0f);
		
		// Closing the animation of transition 
		this.TransitionSt = TransitionState.ClosingUI;
		
		// Finishing transition
		FinishTransition();
	}

	private IEnumerator AnimatePlayerEnterPortal()
	{
		if( !SingletonComponent<PlatformThemeManager>.Instance.IsTheme( m_eFloorFromChange ) ){
			
			// When leaving a non-theme floor the player is not animated, and the step is only a
			// two-second delay.
			yield return new WaitForSeconds(2.0f);
		}else{
			Transform t = moveController.transform;
			Vector3 vLocalScaleOrig = t.localScale;
			Vector3 vLocalScaleFinish = Vector3.zero;
			Vector3 vRotateVelocity = Vector3.forward * 720;
			
			float fStartTime = Time.time;
			while(true){
				
				// The factor doubles elapsed time, so the shrink lasts 0.5 s; at 0.25 s it is 0.5
				// and the scale is half the original.
				float fInterpolation = (Time.time - fStartTime) * 2.0f;
				if( fInterpolation >= 1.0f ){ fInterpolation = 1.0f; }
				
				Vector3 vNewVec = Vector3.Lerp(
					vLocalScaleOrig,
					vLocalScaleFinish,
					fInterpolation
					);
				t.localScale = vNewVec;
				// 720 degrees per second around Z, so about one full turn during the half-second
				// shrink.
				t.Rotate (vRotateVelocity * Time.deltaTime);

				if( fInterpolation >= 1.0f ){ break; }
				
				yield return null;
			}
			
			// Scale and rotation are reset once the shrink completes, so the player is full size
			// again afterwards.
			t.localScale = vLocalScaleOrig;
			t.rotation = Quaternion.Euler(Vector3.zero);
		}
	}

	public void FinishTransition()
	{
		this.enabled = false;

		// These Unity object checks keep the method usable if the player's components were
		// destroyed before the transition ended.
		if(charge){
			charge.ConsumptionPaused = false;
		}
		if(powerUpsController){
			// The invulnerability power-up is granted with invincibilityTime passed for both
			// duration arguments.
			powerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, invincibilityTime, invincibilityTime);
		}

		if (GameplayCamera.Instance) {
			GameplayCamera.Instance.enabled = true;
		}

		if(moveController){
			moveController.GetComponent<Rigidbody>().isKinematic = false;
			moveController.enabled = true;
		}

		this.CancelInvoke();
		// Finished and then None are both assigned, so subscribers see the end and then the idle
		// state in the same call.
		this.TransitionSt = TransitionState.Finished;
		this.TransitionSt = TransitionState.None;
	}
	#endregion

	#region callbacks
	void OnGameInit(GameMode gameMode)
	{
		// Each new game disables the component, which stays off until StartTransitionTo enables
		// it.
		enabled = false;
	}
	#endregion

	#region static methods
	public static void StartTransition(Platform.Floor nextFloor){
		SingletonComponent<FloorTransition>.Instance.StartTransitionTo( nextFloor );
	}

	public static Platform.Floor GetTransitionNext(){
		// Returns the floor that was left, not the destination.
		return SingletonComponent<FloorTransition>.Instance.m_eFloorFromChange;
	}

	public static TransitionState GetTransitionState(){
		return SingletonComponent<FloorTransition>.Instance.TransitionSt;
	}
	#endregion
}
