/*
 * Base for alternate movement modes that take over the player's MovementMotor. Each instance
 * starts disabled. A start trigger in its configured game mode asks the player to change motor,
 * and the resulting motor-change event enables the instance whose m_MotorType matches. While
 * enabled it blocks normal jumping, shows the HUD energy bar if configured, and waits for the
 * finish trigger, which allows jumping again and disables it. HUD references are looked up on
 * first use and then cached.
 */
using UnityEngine;

public class SpecialMotor : MonoBehaviour {
	public GameMode m_Mode;
	public Motors.MotorType m_MotorType;
	public MovementMotor m_pMotor;
	public bool m_UsesEnergyBar;
	private GameObject m_pCachedObject;
	private GameplayHUDWindow m_pHUD;
	private GameplayHUDWindow Hud {
		get {
			if (m_pHUD == null) {
				m_pHUD = UIWindowManager.GetWindow<GameplayHUDWindow>(true);
			}
			return m_pHUD;
		}
	}
	
	private GameObject m_pHUDGO;
	private GameObject HudGO {
		get {
			// Hud is checked first, so a missing window leaves this null instead of throwing.
			if (m_pHUDGO == null && Hud != null) {
				m_pHUDGO = Hud.energy.gameObject;
			}
			return m_pHUDGO;
		}
	}
	
	
	
	
	protected virtual void Awake() {
		m_pMotor = GameManager.Player.MovementMotor;
		m_pCachedObject = this.gameObject;
		InitModPlatformPosition.OnStartTriggerEnter += OnStartTriggerEnter;
		GameCycle.OnGameModeChanged += OnGameModeChanged;
		Motors.OnMotorChanged += Motors_OnMotorChanged;		
		// Starts inactive, so OnEnable and OnDisable run only when a matching motor is selected.
		enabled = false;
	}

	
	protected virtual void OnEnable() {
		FinishModPlatformPosition.OnFinishTriggerEnter += OnFinishTriggerEnter;
		m_pMotor.BlockJump = true;
		ShowHUD();
	}
	
	protected virtual void OnDisable() {
		FinishModPlatformPosition.OnFinishTriggerEnter -= OnFinishTriggerEnter;
		HideHUD();
	}
	
	
	protected virtual void Update() {
	}
	
	
	protected virtual bool IsTouching() {
		return InputController.GetInstance().TouchBegan();
	}
	
	
	protected virtual void ShowHUD() {
		if (m_UsesEnergyBar && Hud != null) {
			HudGO.SetActive(true);
		}
	}
	
	
	protected virtual void HideHUD() {
		if (m_UsesEnergyBar && Hud != null) {
			HudGO.SetActive(false);
		}
	}
	
	public virtual void UpdatePowerBarHUD(float fValue) {
		if (m_UsesEnergyBar && Hud != null) {
			Hud.energy.Value = fValue;
		}
	}
	
	
	
	
	
	
	
	
	
	
	

	protected virtual void OnFinishTriggerEnter() {
		// BlockJump is released only if this mode was running, so a finish trigger does not
		// unblock jumping for an inactive instance.
		if (this.enabled) {
			m_pMotor.BlockJump = false;
		}
		this.enabled = false;
	}
	
	
	private void OnStartTriggerEnter() {
		if (GameCycle.Mode == m_Mode) {
			GameManager.Player.ChangeMotor(m_MotorType);
		}
	}
	
	protected virtual void Motors_OnMotorChanged(Motors.MotorType obj) {
		bool bEnabled =  obj == m_MotorType;
		this.enabled = bEnabled;
		if (this.enabled != bEnabled && !this.enabled) {
			OnFinishTriggerEnter();
		}
	}
	
	protected virtual void OnGameModeChanged(GameMode eMode) {
		if (GameCycle.Mode == m_Mode) {
			// Entering this mode's game mode blocks jumping before the start trigger has enabled
			// the motor.
			m_pMotor.BlockJump = true;
			m_pMotor.Jump = false;
		} else {
			OnFinishTriggerEnter();
		}
	}
}
