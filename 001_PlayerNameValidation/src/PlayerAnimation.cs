/*
 * Turns player gameplay events into animator triggers and passes Spine footstep events on as a
 * static event. Awake finds the animator, subscribes to motor, controller, health, power-up,
 * jetpack, dash, mesh and game-mode events, and registers every trigger name with its hash. Each
 * handler calls PlayAnimation, which clears all registered triggers before setting the new one.
 * PlayAnimation drops calls while the player is marked dead or the component is inactive. Death
 * clears the alive flag, and game init and PlayReviveAnim set it again. Update feeds the body's
 * velocity to the animator every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerAnimation : MonoBehaviour 
{
    public const string runName = "Run";
    public const string takeoffName = "TakeOff";
    public const string jumpName = "Jump";
    public const string flipName = "Flip";
    public const string fallName = "Fall";
    public const string landingName = "Landing";
    public const string rollingName = "Rolling";
    public const string glideJump = "GlideJump";
    public const string glideStart = "StartGlide";
    public const string glideFinish = "FinishGlide";
    public const string lose = "Lose";
    public const string win = "Win";
    public const string startMod = "StartMod";
    public const string dash = "Dash";
    public const string powerupFinish = "PowerupFinish";
    public const string revive = "Revive";
    public const string springJump = "SpringJump";
    public const string UsingDash = "UsingDash";



	/// <summary>
	/// When set, Awake hooks the Spine animator's events so footsteps can be raised through
	/// OnFootStepEvent.
	/// </summary>
	public bool SendFootstepEvents;
	public static event Action OnFootStepEvent;
    /// <summary>The hash to name dictionary.</summary>
    private Dictionary<string, int> m_AnimationHash;

	public SpineAttachmentVisibility m_HelmetVisibility;

	public Dictionary<string, int> AnimationHash
    {
        get
        {
            if (m_AnimationHash == null)
            {
                m_AnimationHash = new Dictionary<string, int>();
            }

            return m_AnimationHash;
        }
    }

	public MovementMotor			motor;
	public MoveController			moveController;
	public Health					m_Health;
	public LongJumpMotor			m_LongJumpMotor;
    
	[Header("Jetpack motor Sound")]
	public string JetpackLoopSoundName = "flying";
	public float JetpackLoopSoundTime;
	
	private Spine.Unity.SkeletonAnimator m_SpineAnimation;

	bool			m_bUpdateSpeedY;
    /// <summary>
    /// Gate checked by PlayAnimation; it stays false from death until a game init or revive.
    /// </summary>
    private bool m_IsPlayerAlive = true;

	private Animation		animationComponent;

	[SerializeField]
	private Animator		m_pAnimator;
	
	string lastAnimation;
	
	int						AnimatorSpeedXHash = Animator.StringToHash("SpeedX");
	int						AnimatorSpeedYHash = Animator.StringToHash("SpeedY");

	void Awake () 
	{
		// Falls back to the first Animator found on this object or its children.
		if(m_pAnimator == null)
		{
			m_pAnimator = GetComponentInChildren<Animator>();
		}

		// OnDestroy removes every static event's subscription and only some of the instance ones.
		motor.OnGrounded 		+= OnGrounded;
		motor.OnFalling 		+= OnFalling;
		motor.OnJumpClimax 		+= OnJumpClimax;
		motor.OnSpeedChanged 	+= OnSpeedChanged;
		motor.OnGlidingStateChanged += OnGlidingStateChanged;

        moveController.OnJumpAgain += OnJumpAgain;
        moveController.OnJump += OnJumping;

		m_LongJumpMotor.OnGlideJump += OnGlideJump;
			
		m_Health.OnDeath += OnDeath;
        m_Health.OnRevived += Health_OnRevived;

        Trampoline.OnTrampolineJump += Trampoline_OnTrampolineJump;
        SpringBehaviour.OnSpringJumpStart += SpringBehaviour_OnSpringJumpStart;
        GameCycle.OnGameInit += GameCycle_OnGameInit;

        GameModeJudge.OnModeLost += GameModeJudge_OnModeLost;
        GameModeJudge.OnModeWin += GameModeJudge_OnModeWin;

        GameManager.Player.PowerUpsController.OnStartPowerup += PowerUpsController_OnStartPowerup;
        GameManager.Player.PowerUpsController.OnFinishUsePowerup += PowerUpsController_OnFinishUsePowerup;
        JetpackMotor.OnStartGoingUp += JetpackMotor_OnStartGoingUp;
        JetpackMotor.OnStartGoingDown += JetpackMotor_OnStartGoingDown;
        Dash.OnStart += Dash_OnStart;
        Dash.OnFinish += Dash_OnFinish;

        PlayerMesh.OnChangeMesh += PlayerMesh_OnChangeMesh;

        BikerShield.OnLoseBike += BikerShield_OnLoseBike;
        // Each name may be added only once, since Dictionary.Add throws on a duplicate key;
        // UsingDash is left out because it is a bool parameter, not a trigger.
        AddToHash (runName, takeoffName, jumpName, flipName, fallName, 
			landingName, rollingName, glideJump, glideStart, glideFinish, 
			lose, win, startMod, dash, powerupFinish, revive, springJump);

		m_SpineAnimation = GetComponent<Spine.Unity.SkeletonAnimator>();

		// Logs an error instead of failing when the flag is set but no Spine SkeletonAnimator is
		// on this object.
		if(SendFootstepEvents)
		{
			if(m_SpineAnimation)
			{
				m_SpineAnimation.AnimationEvent += this.M_SpineAnimation_AnimationEvent;
			}
			else
			{
				Debug.LogError("didnt find SkeletonAnimation!! ");
			}
		}
	}

    void AddToHash(params string[] sNames) 
    {
        foreach (var v in sNames) 
        {
            AnimationHash.Add(v, Animator.StringToHash(v));
        }
    }

	void OnEnable()
	{
		PlayAnimation (runName);
	}
		
	void OnDestroy()
	{
		motor.OnGrounded        -= OnGrounded;
        motor.OnJumping         -= OnJumping;
        motor.OnFalling         -= OnFalling;
        motor.OnJumpClimax      -= OnJumpClimax;
        moveController.OnJumpAgain -= OnJumpAgain;

        Trampoline.OnTrampolineJump -= Trampoline_OnTrampolineJump;
        SpringBehaviour.OnSpringJumpStart -= SpringBehaviour_OnSpringJumpStart;
        GameCycle.OnGameInit -= GameCycle_OnGameInit;
        GameModeJudge.OnModeLost -= GameModeJudge_OnModeLost;
        GameModeJudge.OnModeWin -= GameModeJudge_OnModeWin;
        JetpackMotor.OnStartGoingUp -= JetpackMotor_OnStartGoingUp;
        JetpackMotor.OnStartGoingDown -= JetpackMotor_OnStartGoingDown;
        Dash.OnStart -= Dash_OnStart;
        Dash.OnFinish -= Dash_OnFinish;
        PlayerMesh.OnChangeMesh -= PlayerMesh_OnChangeMesh;
        BikerShield.OnLoseBike -= BikerShield_OnLoseBike;
	}

	/// <summary>
	/// Only a FellInRole loss plays the spring-jump animation; other reasons leave the current
	/// animation running.
	/// </summary>
	void BikerShield_OnLoseBike (BikerShield.LoseReason obj)
	{
        if (obj == BikerShield.LoseReason.FellInRole)
        {
            PlayAnimation(springJump);
        }
    }

    void PlayerMesh_OnChangeMesh (CharacterName obj)
    {
        //turn on hoverboard if changed from biker to other character while in mid-air
        if (motor != null && GameManager.Player != null && GameManager.Player.CurrentPlatform != null
            && GameManager.Player.CurrentPlatform.CurrentFloor == Platform.Floor.Mod_1
            && !motor.IsGrounded)
        {
            PlayAnimation(glideStart);
        }
    }

	void OnGrounded()
	{
		var vel = motor.Body.velocity;
		
		// Landing with zero or upward vertical speed goes straight back to running.
		if(vel.y >= 0f)
		{
			PlayAnimation(runName);
			return;
		}
		
		// Harder impacts roll: -10 plays Landing, while -22 or -25 plays Rolling, since the test
		// is strictly greater than -22.
		var anim = vel.y > -22f ? landingName : rollingName;
		
		PlayAnimation(anim);
	}
	
	void OnJumping()
	{
		PlayAnimation(jumpName);
	}

    void Trampoline_OnTrampolineJump()
    {
        PlayAnimation(springJump);
    }

    void SpringBehaviour_OnSpringJumpStart()
    {
        PlayAnimation(springJump);
    }
	
	void OnGlideJump()
	{
		PlayAnimation(glideJump);
	}
	
	void OnDeath(WayToDeath wayToDeath)
	{
        // Only a death with no lives left plays the lose animation, but every way of dying still
        // clears the alive flag.
        if (wayToDeath == WayToDeath.NoLives)
        {
            PlayAnimation(lose);
        }

        // Cleared after the lose trigger because PlayAnimation ignores every call once this is
        // false.
        m_IsPlayerAlive = false;
	}
	
	void OnJumpClimax()
	{
		PlayAnimation(fallName);
	}
	
	void OnSpeedChanged(float fSpeed)
	{
		if(m_pAnimator != null)
		{
        }
	}

	void OnGlidingStateChanged(bool bGlidding)
	{
	}

    void OnFalling()
    {
        PlayAnimation(fallName);
    }



    void OnJumpAgain()
    {
		PlayAnimation(flipName);
    }

    void GameCycle_OnGameInit(GameMode obj)
    {
        // Set before the trigger so the start animation is not dropped after a previous death.
        m_IsPlayerAlive = true;
        PlayAnimation("StartMod");
    }

    void GameModeJudge_OnModeWin()
    {
        PlayAnimation("Win");
    }

    void GameModeJudge_OnModeLost()
    {
        PlayAnimation("Lose");
    }





    void M_SpineAnimation_AnimationEvent (Spine.Event firedEvent, float weight)
    {
		if(!SendFootstepEvents)
			return;
		
		// Only Spine events named Footstep are forwarded, and the event is raised only when it has
		// subscribers.
		if(firedEvent.Data.Name == "Footstep")
		{
			if (OnFootStepEvent != null)
			{
				OnFootStepEvent();
			}
		}
    }




	

    void PowerUpsController_OnFinishUsePowerup(PowerUpsController.PowerupReference obj)
    {
        
        // Super start and dash share the same finish animation; the biker shield hides the helmet
        // attachment instead, and other power-ups do nothing.
        switch (obj.m_PowerUpName)
        {
            case PowerUpName.SuperStart:
            case PowerUpName.Dash:
                PlayAnimation(powerupFinish);
                break;

            case PowerUpName.BikerShield:
                m_HelmetVisibility.SetVisible(false);
                break;

        }
    }

    void PowerUpsController_OnStartPowerup(PowerUpsController.PowerupReference obj)
    {
        // Mirrors the finish handler: super start and dash play the dash trigger, and the biker
        // shield shows the helmet.
        switch (obj.m_PowerUpName)
        {
            case PowerUpName.SuperStart:
            case PowerUpName.Dash:
                PlayAnimation(dash);
                break;

            case PowerUpName.BikerShield:
                m_HelmetVisibility.SetVisible(true);
                break;

        }

    }

	void JetpackMotor_OnStartGoingUp ()
	{
        PlayAnimation (glideStart);
		// The loop sound keeps repeating until JetpackMotor_OnStartGoingDown stops it by the same
		// name.
		FXManager.PlayFXRepeat(JetpackLoopSoundName, 999, JetpackLoopSoundTime);
	}
	
	void JetpackMotor_OnStartGoingDown ()
	{
		PlayAnimation(glideFinish);
		FXManager.StopFxRepeating(JetpackLoopSoundName);
	}

    public void PlayReviveAnim()
    {
        // Marks the player alive first so the revive trigger passes the gate in PlayAnimation.
        m_IsPlayerAlive = true;
        PlayAnimation(revive);
    }

    void Health_OnRevived(WayToDeath obj)
    {
    }

    void Dash_OnFinish()
    {
        // Set by parameter name as a bool, so ResetHashes, which clears only registered triggers,
        // leaves it unchanged.
        m_pAnimator.SetBool(UsingDash, false);

    }

    void Dash_OnStart()
    {
        m_pAnimator.SetBool(UsingDash, true);
    }

    /// <summary>
    /// Linear search over registered names; returns an empty string when no name has this hash.
    /// </summary>
    public string HashToName(int iHashValue)
    {
        foreach (var i in AnimationHash)
        {
            if (i.Value == iHashValue)
            {
                return i.Key;
            }
        }

        return string.Empty;
    }

    void ResetHashes()
    {
        if (m_pAnimator == null)
        {
            return;
        }

        // Clears every registered trigger so that one set earlier and not yet consumed by the
        // animator cannot fire a transition after the new one; zero hashes are skipped.
        foreach (var val in AnimationHash)
        {
            if (val.Value != 0)
                m_pAnimator.ResetTrigger(val.Value);
        }
    }

    void Update()
    {
        if (m_pAnimator != null)
        {
            // Speed parameters are refreshed every frame regardless of the alive flag.
            m_pAnimator.SetFloat(AnimatorSpeedYHash, motor.Body.velocity.y);
            m_pAnimator.SetFloat(AnimatorSpeedXHash, motor.Body.velocity.x);
        }
    }
			

	public void PlayAnimation (string sName, PlayMode eMode = PlayMode.StopAll) 
	{
        // Calls made while dead or inactive are dropped, not queued.
        if (!m_IsPlayerAlive || !this.isActiveAndEnabled)
        {
            return;
        }

		if(m_pAnimator != null)
        {
            if (!string.IsNullOrEmpty(sName))
            {
                ResetHashes();
                // sName must be a registered name, or the dictionary indexer throws; an empty or
                // null name does nothing.
                m_pAnimator.SetTrigger(AnimationHash[sName]);
            }
		}
		else
		{
			// Without an Animator, playback goes through the legacy Animation component with the
			// given play mode.
			animationComponent.Play(sName, eMode);
		}
	}
}
