/*
 * Keeps the player's lives and death state. OnHit costs a life unless the player is invincible,
 * dead or shielded by IgnoreOneHit, and dropping below GameManager.MinHeight kills outright. Each
 * death records its cause, fires the trigger event and OnDeath, tells GameManager and disables the
 * component. RevivePlayer returns a coroutine that plays the revive animation, refills lives
 * through Start and raises OnRevived.
 */
using UnityEngine;
using System;
using System.Collections;
using Solmevio.Audio;
using Solmevio.Patterns;
using Solmevio.Trigger;
public class Health : MonoBehaviour
{
    public event Action OnDamage;
	public event Action<WayToDeath> OnDeath;
	public event Action<WayToDeath> OnRevived;

	public bool m_Invencible;
	public bool m_InvencibleForever;
    public bool m_Dead;

	public bool Invincible
	{
		get { return m_Invencible; }
		set { m_Invencible = value; }
	}

	public bool Dead
	{
		get { return m_Dead; }
	}

	int m_pLives;
	public int Lives
	{
		get { return m_pLives; }
	}

	int m_pMaxLives;
	public int MaxLives
	{
		get { return m_pMaxLives; }
	}

	protected Transform _cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			
			return _cachedTransform;
		}
	}

	PlayerAnimation m_pPlayerAnimation = null;
	public PlayerAnimation CachedPlayerAnimation
	{
		get
		{
			if(m_pPlayerAnimation == null)
				m_pPlayerAnimation = GetComponentInChildren<PlayerAnimation>();
			
			return m_pPlayerAnimation;
		}
	}

	bool m_IgnoreOneHit;
	public bool IgnoreOneHit
	{
		get { return m_IgnoreOneHit; }
		set { m_IgnoreOneHit = value; }
	}

	void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameReset += OnGameReset;
		GameCycle.OnGameOver += OnGameOver;
	}

    void Start()
	{
		enabled = true;
        m_Dead = false;

		// Lives come from the current Energy power-up level's value, truncated to int. Start runs
		// again on init, reset and revive, and each run resets both the maximum and the count,
		// dropping anything AddExtraLife added.
		m_pMaxLives = (int)SingletonClass<PowerupDataManager>.Instance.GetCurrentItemLevel(PowerUpName.Energy).ObsValue;
		m_pLives = m_pMaxLives;

        m_Invencible = false;
    }

	private bool IsPlayerFalling()
	{
		return cachedTransform.position.y < GameManager.MinHeight;
	}

    void Update()
	{
		// While m_InvencibleForever is set, m_Invencible is forced back on every frame, so setting
		// Invincible to false has no lasting effect.
		if (m_InvencibleForever)
		{
			m_Invencible = true;	
		}

		if (IsPlayerFalling())
		{
            m_Dead = true;
			m_LastWayToDeath = WayToDeath.PlatformFall;
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPlayerOnDeath, new object[] { m_LastWayToDeath });

            if (OnDeath != null)
                OnDeath(WayToDeath.PlatformFall);

			GameManager.PlayerDeath(m_pLives);
            // Disabling stops Update, so a fall is reported once until Start re-enables the
            // component.
            enabled = false;
			m_pLives = 0;
	        GameManager.PlayerLifeUpdated(0);
        }
    }

	void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameReset -= OnGameReset;
		GameCycle.OnGameOver -= OnGameOver;
	}

	public void AddLife(int iLife)
	{
        m_pLives++;
        GameManager.PlayerLifeUpdated(m_pLives);
    }

	public void AddExtraLife(int iLife)
	{
        m_pLives += iLife;
		m_pMaxLives += iLife;
        GameManager.PlayerLifeUpdated(m_pLives);
    }

	public void OnHit()
    {
        if (m_Invencible || m_Dead) return;

        // The shield absorbs this hit: damage feedback still fires, but no life is lost and the
        // shield is used up.
        if (m_IgnoreOneHit)
        {
            m_IgnoreOneHit = false;
            if (OnDamage != null)
                OnDamage();
            return;
	    }

	    m_pLives--;
        if (OnDamage != null)
            OnDamage();

	    GameManager.PlayerHit(m_pLives);
	    // With 1 life, a hit drops it to 0 and PlayerHit is told 0 before the death path runs.
	    // Lives are clamped so they never report below zero.
	    if (m_pLives <= 0)
	    {
	        m_pLives = 0;
	        m_Dead = true;
			m_LastWayToDeath = WayToDeath.NoLives;
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPlayerOnDeath, new object[] { m_LastWayToDeath });

            if (OnDeath != null)
                OnDeath(WayToDeath.NoLives);

			GameManager.PlayerDeath(m_pLives);
            enabled = false;
	    }
    }

	public void ExtraLife(int extraLifes)
	{
		m_pLives += extraLifes;
		GameManager.ExtraLife(extraLifes);
	}

	//-------------------------T-R-Y----P-L-A-Y-E-R----R-E-V-I-V-I-N-G-----------------//
	private WayToDeath m_LastWayToDeath;
	public IEnumerator RevivePlayer()
	{
		return Revive(m_LastWayToDeath);
	}

	/// <summary>
	/// Waits a second, zeroes the body's velocity, and slides the player to a spawn point if they
	/// are still below the fall height. It then waits for the Revive state to exit before restoring
	/// lives and raising OnRevived.
	/// </summary>
	IEnumerator Revive(WayToDeath wayToDeath)
	{
		yield return new WaitForSeconds(1f);
		
		// Fix some issues with the player falldown
		GameManager.Player.MovementMotor.Body.velocity = Vector3.zero;

        if (IsPlayerFalling())
        {
            yield return StartCoroutine(MoveCameraToRevive());
        }

        yield return null;

		RunnerPlayerAnimatorBehaviour.OnStateMachineExitEvt += RunnerPlayerAnimatorBehaviour_OnStateMachineExitEvt;

		CachedPlayerAnimation.PlayReviveAnim();

		yield return null;
		m_bReviveEvtReceived = false;

		// Loops one frame at a time until the handler below sees the Revive state exit; if that
		// never happens, the coroutine never finishes.
		while (!m_bReviveEvtReceived)
			yield return null;

		RunnerPlayerAnimatorBehaviour.OnStateMachineExitEvt -= RunnerPlayerAnimatorBehaviour_OnStateMachineExitEvt;

		Start();

		if (OnRevived != null)
			OnRevived(wayToDeath);
		
		yield return null;

		GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, 0f, 4f);
		// Start has already refilled lives, so GameManager receives the restored count.
		GameManager.PlayerLifeUpdated(m_pLives);
		GameManager.PlayerRevived(wayToDeath);
		yield break;
	}

    private bool m_bReviveEvtReceived = false;
    private void RunnerPlayerAnimatorBehaviour_OnStateMachineExitEvt(int obj)
    {
        if(obj == Animator.StringToHash("Revive"))
        {
            m_bReviveEvtReceived = true;
        }
    }

    IEnumerator MoveCameraToRevive()
    {
        PlatformPosition pSpawnPlatform = null;

        // A player behind the current platform's origin x respawns on that platform. Otherwise the
        // player goes to the next platform, falling back to the current one when there is none.
        if(GameManager.Player.MovementMotor.cachedTransform.position.x < GameManager.Player.CurrentPlatform.cachedTransform.position.x)
        {
            pSpawnPlatform = GameManager.Player.CurrentPlatform;
        }
        else
        {
            pSpawnPlatform = SingletonComponent<PlatformManager>.Instance.GetNextPlatform(GameManager.Player.CurrentPlatform);
            if (pSpawnPlatform == null)
                pSpawnPlatform = GameManager.Player.CurrentPlatform;
        }
        

        Vector3 vSpawnPosition = pSpawnPlatform.WorldBegin() + new Vector3(2.0f, 0.0f, 0.0f);
		yield return null;

        // The motor's transform is what moves here; only x is lerped, and then the whole position
        // snaps to the spawn point.
        Transform pCameraTransform = GameManager.Player.MovementMotor.cachedTransform;

        float fStartTime = Time.time;
        float fTimeCount = 0.0f;

        float fPosX = GameManager.Player.MovementMotor.cachedTransform.position.x;

        while (fTimeCount < 1.0f)
        {
            yield return null;

            fTimeCount = Time.time - fStartTime;
            Vector3 vPos = pCameraTransform.position;
            // Lerp clamps its factor to 0..1, so the slide lasts one second and ends exactly on
            // the spawn x.
            vPos.x = Mathf.Lerp(fPosX, vSpawnPosition.x, fTimeCount);

            pCameraTransform.position = vPos;
        }

        pCameraTransform.position = vSpawnPosition;
    }

    private void OnGameInit(GameMode mode)
	{
		enabled = true;
		Start();
	}

	private void OnGameReset()
	{
		Start();
	}

	private void OnGameOver()
	{
		enabled = false;
	}
}
