using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base of every power-up. A power-up is on while its component is enabled: Activate switches it on
/// with a value (its strength) and a time (seconds it lasts; 0 or less lasts until Deactivate), and
/// Deactivate switches it off and reports the end to whoever activated it. A power-up with no
/// effect script of its own (magnet, double coins, invulnerability...) is a plain PowerUpBehaviour
/// whose on state and value the game reads.
/// </summary>
public class PowerUpBehaviour : MonoBehaviour
{
	#region Members
	public PowerUpName powerUpName;
	public string m_SoundFxName;
	public bool m_LoopSound;

	private float m_fValue;
	private Action<PowerUpBehaviour> m_pOnFinish;
	private Coroutine m_pTimer;
	private AudioSource m_pLoopSource;
	#endregion

	#region Events
	public event Action OnEnabled;
	public event Action OnDisabled;
	#endregion

	#region Properties
	public bool IsEnabled
	{
		get { return enabled; }
	}

	/// <summary>
	/// The value of the last activation.
	/// </summary>
	public float PowerupValue
	{
		get { return m_fValue; }
	}

	/// <summary>
	/// Run distance where this power-up was last placed on the track, and how many times it was
	/// placed in this run; both start again at each game start.
	/// </summary>
	public float LastShowDistance { get; set; }
	public int ShowAmountInRun { get; set; }
	#endregion

	#region Lifecycle
	/// <summary>
	/// A power-up starts switched off.
	/// </summary>
	protected virtual void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		enabled = false;
	}

	protected virtual void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
	}

	protected virtual void OnEnable()
	{
		if (OnEnabled != null)
		{
			OnEnabled();
		}
		GameManager.PowerUpEnabled(powerUpName);
	}

	protected virtual void OnDisable()
	{
		if (OnDisabled != null)
		{
			OnDisabled();
		}
		GameManager.PowerUpDisabled(powerUpName);
	}

	protected virtual void OnGameInit(GameMode gameMode)
	{
		LastShowDistance = 0f;
		ShowAmountInRun = 0;
	}
	#endregion

	#region Activation
	/// <summary>
	/// Activating again while on restarts the time with the new value.
	/// </summary>
	public virtual void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null)
	{
		m_fValue = fValue;
		m_pOnFinish = pOnFinishEvt;
		enabled = true;

		if (m_pTimer != null)
		{
			StopCoroutine(m_pTimer);
			m_pTimer = null;
		}
		if (fTime > 0f && isActiveAndEnabled)
		{
			m_pTimer = StartCoroutine(DeactivateAfter(fTime));
		}

		PlayFx();
	}

	public virtual void Deactivate()
	{
		if (m_pTimer != null)
		{
			StopCoroutine(m_pTimer);
			m_pTimer = null;
		}
		if (m_pLoopSource != null)
		{
			m_pLoopSource.Stop();
			m_pLoopSource = null;
		}

		bool bWasOn = enabled;
		enabled = false;

		Action<PowerUpBehaviour> pOnFinish = m_pOnFinish;
		m_pOnFinish = null;
		if (bWasOn && pOnFinish != null)
		{
			pOnFinish(this);
		}
	}

	/// <summary>
	/// Game time, so a paused game keeps the power-up.
	/// </summary>
	private IEnumerator DeactivateAfter(float fTime)
	{
		float fElapsed = 0f;
		while (fElapsed < fTime)
		{
			yield return null;
			fElapsed += Time.deltaTime;
		}
		m_pTimer = null;
		Deactivate();
	}

	protected virtual void PlayFx()
	{
		if (string.IsNullOrEmpty(m_SoundFxName))
		{
			return;
		}
		AudioSource pSource = FXManager.PlaySound(m_SoundFxName, m_LoopSound, true);
		if (m_LoopSound)
		{
			m_pLoopSource = pSource;
		}
	}
	#endregion
}
