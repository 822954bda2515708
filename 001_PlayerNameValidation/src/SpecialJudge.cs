/*
 * Base class for judges of modes bounded by a start trigger and a finish trigger. The component
 * starts disabled, and it listens to the trigger events only while enabled, because OnEnable
 * subscribes and OnDisable unsubscribes. StartJudge, ResumeJudge and PauseJudge turn it on and
 * off. Per-frame work in UpdateFronStartTrigger runs only after the start trigger has fired, and
 * the finish trigger records the time and declares victory.
 */
using UnityEngine;

public class SpecialJudge : GameModeJudge
{
	#region Members

	protected bool m_bStartEventReceived;

	public float m_fStartTime;
	public float m_fFinishTime;

	#endregion

	protected override void Awake()
	{
		base.Awake();

		// Keeps the trigger handlers unsubscribed until StartJudge enables the component.
		enabled = false;
	}

	protected virtual void OnEnable()
	{
		InitModPlatformPosition.OnStartTriggerEnter += OnStartTriggerEnter;
		FinishModPlatformPosition.OnFinishTriggerEnter += OnFinishTriggerEnter;
	}

	protected virtual void OnDisable()
	{
		InitModPlatformPosition.OnStartTriggerEnter -= OnStartTriggerEnter;
		FinishModPlatformPosition.OnFinishTriggerEnter -= OnFinishTriggerEnter;
	}

	protected override void StartJudge()
	{
		base.StartJudge();

		m_bStartEventReceived = false;

        GameManager.LastSpecialGameJudge = this;
    }

	public override void ResumeJudge()
	{
		// Resuming restarts the judge and clears the start flag, so the player must cross the
		// start trigger again.
		StartJudge();
	}

	public override void PauseJudge ()
	{
		base.PauseJudge ();

		// Records the finish time on any pause, including the one made by OnGameFail.
		m_fFinishTime = Time.time;
	}

	protected override void UpdateJudge()
	{
		base.UpdateJudge();

		if(m_bStartEventReceived)
		{
			UpdateFronStartTrigger();
		}
	}

	protected virtual void UpdateFronStartTrigger()
	{
	}

	#region Events

	protected virtual void OnFinishTriggerEnter ()
	{
		m_fFinishTime = Time.time;

		// OnGameVictory pauses the judge, which sets m_fFinishTime again; Time.time does not
		// change within a frame, so the value stays the same.
		OnGameVictory();
	}

	protected virtual void OnStartTriggerEnter ()
	{
		// From now on UpdateJudge forwards each frame to UpdateFronStartTrigger.
		m_bStartEventReceived = true;

		m_fStartTime = Time.time;
	}

	#endregion
}
