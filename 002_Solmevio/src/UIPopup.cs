using UnityEngine;
using Solmevio.Trigger;
using Solmevio.Utils;

/// <summary>
/// A popup shown over the windows by UIPopupManager: Open stacks it on top, Queue waits until no
/// popup is showing. Showing runs OnWake, the show animation, then AfterWake; closing runs OnClose,
/// the hide animation, then OnSleep. An animation must end with OnShow or OnHide, which also
/// release the input lock the manager took. A modal popup gets a shadow under it from the
/// manager's shadow pool. Back (Escape) calls OnInputBack on the top popup, which closes it.
/// </summary>
public abstract class UIPopup : UIRenrenorPanel
{
	private const float SHOW_ANIM_DURATION = 0.3f;
	private const float HIDE_ANIM_DURATION = 0.2f;

	[Header("UIPopup")]
	public bool m_bModal = true;
	public bool m_bShadowReceiveInput = false;
	[SerializeField] protected UIButton m_buttonClose = null;
	[Tooltip("Seconds after sleeping before the popup is destroyed and reloaded on next use; negative keeps it")]
	[SerializeField] protected float m_fRemoveAfterSleep = -1f;

	internal PopupQueueItem m_pQueueItem = null;
	internal UISprite m_pShadow = null;
	protected EZAnimation m_pMainAnimator = null;

	private bool m_bIsOpen = false;
	private bool m_bIsAnimating = false;
	private bool m_bDestroying = false;
	private Coroutine m_pRemoveSchedule = null;

	#region Unity
	protected virtual void Awake()
	{
		// A shadow that takes input must be there, so it makes the popup modal.
		if (m_bShadowReceiveInput)
		{
			m_bModal = true;
		}

		if (m_buttonClose != null)
		{
			EventDelegate.Add(m_buttonClose.onClick, OnClickCloseButton);
		}
	}

	protected virtual void Update()
	{
		// Only the popup on top takes back; closing it locks input, so the one below it does not
		// take the same press.
		if (Input.GetKeyDown(KeyCode.Escape) && UIPopupManager.GetInstance().GetCurrentPopup() == this && IsBackInputEnabled())
		{
			RenrenorTriggerManager.TriggerEvent(RenrenorNGUI_TRIGGER.OnInputBack, this);
			OnInputBack();
		}
	}

	protected virtual void OnDestroy()
	{
		// A destroyed popup leaves the queue or the stack at once, without animation; a close
		// under way ends now.
		m_bDestroying = true;
		if (!Close())
		{
			OnHide();
		}
	}

	/// <summary>
	/// Puts a pooled popup back to its defaults: stops its animation.
	/// </summary>
	protected virtual void Reset()
	{
		ClearAnimator();
	}
	#endregion

	#region UIRenrenorPanel
	public override bool IsOpen()
	{
		return m_bIsOpen;
	}

	public override bool IsAnimating()
	{
		return m_bIsAnimating;
	}

	/// <summary>
	/// Shows the popup on top of the open ones; a queued popup leaves the queue.
	/// </summary>
	public override void Open()
	{
		if (IsOpen())
		{
			return;
		}
		if (IsQueued())
		{
			UIPopupManager.GetInstance().UnqueuePopup(m_pQueueItem);
		}
		UIPopupManager.GetInstance().ShowPopupMenu(this);
	}

	/// <summary>
	/// False when the popup is neither open nor queued.
	/// </summary>
	public override bool Close()
	{
		if (IsQueued())
		{
			UIPopupManager.GetInstance().UnqueuePopup(m_pQueueItem);
			return true;
		}
		if (!IsOpen())
		{
			return false;
		}
		bool bClosed = UIPopupManager.GetInstance().ClosePopup(this);
		// A hide that ends at once slept while the popup was still on the stack, so the queue
		// is looked at again now that it is off.
		if (bClosed && !IsAnimating() && !IsOpen())
		{
			UIPopupManager.GetInstance().OnPopupSleep();
		}
		return bClosed;
	}
	#endregion

	#region Show and hide (UIPopupManager)
	internal bool Show()
	{
		if (IsOpen())
		{
			return false;
		}

		CancelRemoveSchedule();
		ReleaseShadow();
		m_bIsOpen = true;
		m_bIsAnimating = true;
		gameObject.SetActive(true);

		OnWake();
		if (IsOpen())
		{
			DoShowAnimation();
		}
		return true;
	}

	internal bool Hide()
	{
		if (!IsOpen())
		{
			return false;
		}

		m_bIsOpen = false;
		m_bIsAnimating = true;

		OnClose();
		if (m_bDestroying)
		{
			OnHide();
		}
		else
		{
			DoHideAnimation();
		}
		return true;
	}

	/// <summary>
	/// Ends the show animation: releases input and runs AfterWake. A show animation that ends
	/// after a Close (it started late, e.g. a frame after OnWake, and may have stopped the hide
	/// animation) ends the close instead.
	/// </summary>
	protected void OnShow(EZAnimation pAnimation = null)
	{
		if (!m_bIsAnimating)
		{
			return;
		}
		if (!IsOpen())
		{
			OnHide();
			return;
		}
		m_bIsAnimating = false;
		ReleaseInputLock();
		AfterWake();
	}

	/// <summary>
	/// Ends the hide animation: removes the shadow, deactivates the popup, runs OnSleep and lets
	/// the next queued popup show. Ignored when the popup was opened again meanwhile.
	/// </summary>
	protected void OnHide(EZAnimation pAnimation = null)
	{
		if (!m_bIsAnimating || IsOpen())
		{
			return;
		}
		m_bIsAnimating = false;
		ReleaseShadow();
		ReleaseInputLock();
		if (!m_bDestroying)
		{
			gameObject.SetActive(false);
		}

		OnSleep();

		if (!m_bDestroying && !IsOpen() && m_fRemoveAfterSleep >= 0f)
		{
			m_pRemoveSchedule = Scheduler.Execute(RemoveFromManager, m_fRemoveAfterSleep);
		}
		UIPopupManager.GetInstance().OnPopupSleep();
	}

	/// <summary>
	/// Scales in from GetInitialSize, then OnShow.
	/// </summary>
	protected virtual void DoShowAnimation()
	{
		ClearAnimator();
		m_pMainAnimator = AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, GetInitialSize(), Vector3.one, EZAnimation.backOut, GetShowAnimDur(), 0f, null, OnShow);
	}

	/// <summary>
	/// Scales out to GetInitialSize, then OnHide.
	/// </summary>
	protected virtual void DoHideAnimation()
	{
		ClearAnimator();
		m_pMainAnimator = AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, transform.localScale, GetInitialSize(), EZAnimation.backIn, GetHideAnimDur(), 0f, null, OnHide);
	}

	protected virtual Vector3 GetInitialSize()
	{
		return 0.7f * Vector3.one;
	}

	protected float GetShowAnimDur()
	{
		return SHOW_ANIM_DURATION;
	}

	protected float GetHideAnimDur()
	{
		return HIDE_ANIM_DURATION;
	}

	/// <summary>
	/// Stops the running show/hide animation without its completion.
	/// </summary>
	protected void ClearAnimator()
	{
		if (m_pMainAnimator != null)
		{
			// Finished animations go back to EZAnimator's pool and may drive another object now.
			if (m_pMainAnimator.running && m_pMainAnimator.IsSameSubject(gameObject))
			{
				m_pMainAnimator.Stop();
			}
			m_pMainAnimator = null;
		}
	}

	private void ReleaseInputLock()
	{
		if (UIRenrenorCamera.HasInstance())
		{
			UIRenrenorCamera.GetInstance().UnlockInput(UIPopupManager.LOCK_INPUT_KEY, true);
		}
	}
	#endregion

	#region Queue and stack
	/// <summary>
	/// Shows the popup when no popup is showing or waiting; otherwise it waits in the queue, the
	/// highest priority first. delegateOnCall, when given, is called instead of Open.
	/// </summary>
	public void Queue(UIPopupManager.DelegateCommand delegateOnCall, int iPriority)
	{
		UIPopupManager.GetInstance().QueuePopup(this, delegateOnCall, iPriority);
	}

	/// <summary>
	/// Forgets the queue entry; the manager empties its queue itself.
	/// </summary>
	public void Unqueue()
	{
		m_pQueueItem = null;
	}

	public bool IsQueued()
	{
		return m_pQueueItem != null;
	}

	/// <summary>
	/// Raises the popup one step over the popup just above it.
	/// </summary>
	public void BringToFront()
	{
		UIPopupManager.GetInstance().BringToFront(this);
	}

	public void CancelRemoveSchedule()
	{
		if (m_pRemoveSchedule != null)
		{
			if (Scheduler.HasInstance())
			{
				Scheduler.GetInstance().StopCoroutine(m_pRemoveSchedule);
			}
			m_pRemoveSchedule = null;
		}
	}

	private void RemoveFromManager()
	{
		m_pRemoveSchedule = null;
		if (!IsOpen() && !IsQueued())
		{
			UIPopupManager.RemovePopup(this);
		}
	}
	#endregion

	#region Shadow
	public UISprite GetShadow()
	{
		return m_pShadow;
	}

	public virtual Color GetShadowColor()
	{
		return new Color(0f, 0f, 0f, 0.7f);
	}

	/// <summary>
	/// Makes a tap on the shadow call OnClickShadow.
	/// </summary>
	public void AddShadowDelegate()
	{
		if (m_pShadow != null)
		{
			UIButton pButton = NGUITools.AddMissingComponent<UIButton>(m_pShadow.gameObject);
			EventDelegate.Add(pButton.onClick, OnClickShadowButton);
		}
	}

	public void RemoveShadowDelegate()
	{
		if (m_pShadow != null)
		{
			UIButton pButton = m_pShadow.GetComponent<UIButton>();
			if (pButton != null)
			{
				EventDelegate.Remove(pButton.onClick, OnClickShadowButton);
			}
		}
	}

	protected virtual void OnClickShadow(GameObject go)
	{
	}

	private void OnClickShadowButton()
	{
		OnClickShadow(m_pShadow != null ? m_pShadow.gameObject : null);
	}

	private void ReleaseShadow()
	{
		if (m_pShadow != null)
		{
			RemoveShadowDelegate();
			Solmevio.Spawnpool.SpawnPool pPool = UIPopupManager.GetInstance().GetBackgroundsPool();
			if (pPool != null)
			{
				pPool.Despawn(m_pShadow.gameObject);
			}
			else
			{
				Destroy(m_pShadow.gameObject);
			}
			m_pShadow = null;
		}
	}
	#endregion

	#region Input
	/// <summary>
	/// Back is taken while the popup is open and not animating, and the UI camera's input is not
	/// locked (as for windows, there is no back without a UIRenrenorCamera).
	/// </summary>
	protected virtual bool IsBackInputEnabled()
	{
		return IsOpen() && !IsAnimating()
			&& UIRenrenorCamera.HasInstance() && !UIRenrenorCamera.GetInstance().IsInputLocked();
	}

	protected virtual void OnInputBack()
	{
		OnClickCloseButton();
	}

	protected virtual void OnClickCloseButton()
	{
		Close();
	}

	public void SetCloseButtonVisible(bool bVisible)
	{
		if (m_buttonClose != null)
		{
			m_buttonClose.gameObject.SetActive(bVisible);
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Puts a scroll view's panel iOffset above this popup's panel.
	/// </summary>
	protected void AdjustScrollViewDepth(UIScrollView pScrollView, int iOffset)
	{
		if (pScrollView != null && pScrollView.panel != null)
		{
			pScrollView.panel.depth = GetPanel().depth + iOffset;
		}
	}
	#endregion
}
