/*
 * Shows loading progress as a bar that eases toward a target fraction, plus optional loading text.
 * Callers set an expected total with SetTotal and then report work through the static AddProgress,
 * which finds the window, adds to a running count and makes count over total the bar's target.
 * Update then raises the bar toward that target in small random steps each frame. SetTotal must
 * come before AddProgress or GetProgress, because both divide by the stored total.
 */
using Solmevio.Utils;
using UnityEngine;
using Tacticsoft;
using System;
using Solmevio.Localization;


public class LoadingScreenWindow : UIWindow {
	private const int LoadingTextId = 25;

	[SerializeField]
	protected UILabel m_labelVersion;
	[SerializeField]
	protected UILabel m_labelLoading;
	[SerializeField]
	protected UIProgressBar m_barProgress;

	[SerializeField]
	protected UILabel m_labelLoadingProgress;

	[SerializeField]
	protected bool m_bAnimateLoading = false;

	/// <summary>
	/// m_fCurrent accumulates reported work, m_fTotal is its expected sum, and m_fProgress is the
	/// target fraction from 0 to 1 that the bar approaches.
	/// </summary>
	protected float m_fTotal;
	protected float m_fCurrent;
	protected float m_fProgress;

	protected void Awake()
	{
		// The version and progress labels are destroyed at start and their fields nulled, so the
		// null checks in SetVersionLabel, SetProgessText and SetInfoVisible skip them afterwards.
		if (m_labelVersion != null)
		{
			Destroy(m_labelVersion.gameObject);
			m_labelVersion = null;
		}

		if (m_labelLoadingProgress)
		{
			Destroy(m_labelLoadingProgress.gameObject);
			m_labelLoadingProgress = null;
		}
	}

	protected override void Update() {
		base.Update ();

		// The bar only moves upward, and the step is capped at the target. For example, at 0.48
		// with a target of 0.50, a step of 0.04 gives min(0.52, 0.50), which is 0.50.
		if( m_barProgress != null && m_barProgress.value < m_fProgress ) {
			float newValue = m_barProgress.value + UnityEngine.Random.Range (0.01f, 0.05f);
			newValue = Mathf.Min (newValue, m_fProgress);

			m_barProgress.value = newValue;
		}
	}

	protected override void OnWake()
	{
		base.OnWake();

		SetInfoVisible(true);

		if(m_labelLoading != null && m_bAnimateLoading )
		{
			ClbFade.DoAlpha( m_labelLoading, EZAnimation.ANIM_MODE.By, 0.5f, 1f, EZAnimation.linear, -0.3f, 1f, null, null );
		}
	}

	protected override void AfterWake()
	{
		base.AfterWake();
	}

	protected override void OnClose()
	{
		base.OnClose();
	}

	protected override void OnSleep()
	{
		base.OnSleep();
	}

	private void UpdateLoadingText()
	{
		// Shows the text with zero to three dots, one step every 0.3 seconds, and restarts after a
		// full 1.5-second loop. This check ends the loop once progress reaches 1 or the object is
		// inactive.
		if (m_fProgress >= 1.0f || !gameObject.activeInHierarchy)
			return;
		
		Scheduler.Execute(() =>
			{
				m_labelLoading.text = Lokaki.GetText(LoadingTextId);
				Scheduler.Execute(() =>
					{
						m_labelLoading.text = Lokaki.GetText(LoadingTextId) + ".";
						Scheduler.Execute(() =>
							{
								m_labelLoading.text = Lokaki.GetText(LoadingTextId) + ". .";
								Scheduler.Execute(() =>
									{
										m_labelLoading.text = Lokaki.GetText(LoadingTextId) + ". . .";
										Scheduler.Execute(() =>
											{
												UpdateLoadingText();
											},
											0.3f);
									}, 0.3f);
							}, 0.3f);
					}, 0.3f);
			}, 0.3f);

	}

	protected override bool IsBackInputEnabled()
	{
		return false;
	}

	public void SetTotal(float fTotal)
	{
		m_fTotal = fTotal;
		m_fCurrent = 0.0f;
		SetLoadProgress(0.0f, false);
	}

	public void SetLoadProgress(float fValue, bool bInstant = false)
	{
		if (m_barProgress != null)
		{
			// The target is stored only when a bar exists. With bInstant the bar also jumps there
			// at once instead of easing in Update.
			m_fProgress = fValue;
			if (bInstant == true)
			{
				m_barProgress.value = fValue;
			}
		}
	}

	public void SetVersionLabel(string sText)
	{
		if (m_labelVersion != null)
		{
			m_labelVersion.text = sText;
		}
	}

	public static float AddProgress(float fProgress, bool bInstant = false)
	{
		float ret = 0.0f;

		LoadingScreenWindow window = UIWindowManager.GetWindow<LoadingScreenWindow>(true);
		if (window != null)
		{
			window.m_fCurrent += fProgress;
			// With a total of 10, a current of 7 plus 2 gives 0.9. Clamp01 caps any overshoot, so
			// 12 over 10 gives 1. Without a window the method returns 0.
			float final = Mathf.Clamp01(window.m_fCurrent / window.m_fTotal);
			window.SetLoadProgress(final, bInstant);

			ret = final;
		}

		return ret;
	}

	public static float GetProgress()
	{
		float ret = 0.0f;

		LoadingScreenWindow window = UIWindowManager.GetWindow<LoadingScreenWindow>(true);
		if (window != null)
		{
			ret = Mathf.Clamp01(window.m_fCurrent / window.m_fTotal);
		}

		return ret;
	}

	public static void SetProgessText(string sText)
	{
		LoadingScreenWindow window = UIWindowManager.GetWindow<LoadingScreenWindow>(true);
		if (window != null && window.m_labelLoadingProgress != null)
		{
			window.m_labelLoadingProgress.text = "[DEBUG]\n" + sText;
		}
	}

	public void SetInfoVisible(bool bVisible, bool bAnimate = false)
	{
		if (m_labelLoading != null)
		{
			m_labelLoading.gameObject.SetActive(bVisible);
		}

		if (m_labelVersion != null)
		{
			m_labelVersion.gameObject.SetActive(bVisible);
		}

		if (m_barProgress != null)
		{
			m_barProgress.gameObject.SetActive(bVisible);
		}
	}
}
