/*
 * Tracks whether a window is open and whether its open or close transition is still running, and
 * locks UI camera input during that transition. Open marks the window open, locks input, hands it
 * to UIWindowManager.Show and then calls OnWake, which activates its content. Close marks it
 * closed, locks input, steps the manager back when this is the current window and then calls
 * OnClose. OnFinishAnim must be called when the transition ends to unlock input and run AfterWake
 * or OnSleep. Escape triggers back handling only when input is free.
 */
using UnityEngine;
using Solmevio.Trigger;

public abstract class UIWindow : UIRenrenorPanel
{
	//---------------------------------------------------------------------
	//	private members
	//---------------------------------------------------------------------
	private bool m_bIsOpen = false;
	private bool m_bIsAnimating = false;
	
	//---------------------------------------------------------------------
	//	UI events
	//---------------------------------------------------------------------
	protected virtual void OnDestroy() {
		Close();
	}
	
	protected virtual void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && IsBackInputEnabled()) {
			RenrenorTriggerManager.TriggerEvent(RenrenorNGUI_TRIGGER.OnInputBack, this);
			OnInputBack();
		}
	}
	
	//------------------------------------------------------------------
	//	protected functions
	//------------------------------------------------------------------
	protected override void OnWake() {
		base.OnWake();
		SetContentActive(true);
	}
	
	protected override void AfterWake() {
		base.AfterWake();
	}
	
	protected override void OnClose() {
		base.OnClose();
	}

	protected override void OnSleep() {
		base.OnSleep();
	}
	
	protected virtual void SetContentActive(bool bActive) {
		gameObject.SetActive(bActive);
	}
	
	//---------------------------------------------------------------------
	//	public functions
	//---------------------------------------------------------------------
	public override bool IsOpen() {
		return m_bIsOpen;
	}
	
	public override bool IsAnimating() {
		return m_bIsAnimating;
	}
	
	//---------------------------------------------------------------------
	//	IWindow functions
	//---------------------------------------------------------------------
	public sealed override void Open() {
		// Repeated Open calls are ignored, so Show and OnWake run once per opening.
		if(IsOpen()) {
			return;
		}
		
		m_bIsOpen = true;
		m_bIsAnimating = true;
		
		// This lock is released only by OnFinishAnim, once the transition ends.
		SetLockInput(true);

		UIWindowManager.Show(this);
		OnWake();
	}
	
	public sealed override bool Close() {
		if(IsOpen()) {
			m_bIsOpen = false;
			m_bIsAnimating = true;

			SetLockInput(true);
			
			// if opened for showing
			if(UIWindowManager.GetCurrentWindow() == this) {
				// Closing a window that is not the manager's current one leaves the displayed
				// window in place.
				UIWindowManager.GoBack();
			}
			
			OnClose();
			return true;
		}
		
		return false;
	}
	
	public void OnFinishAnim() {
		// The guard makes a second call for one transition a no-op, so unlocking and AfterWake or
		// OnSleep run once.
		if (m_bIsAnimating) {
			m_bIsAnimating = false;

			SetLockInput(false);
			if (IsOpen()) {
				AfterWake();
			}
			else {
				OnSleep();
			}
		}
	}

	private void SetLockInput(bool bLock) {
		UIRenrenorCamera oUICamera = UIRenrenorCamera.GetInstance();
		if(oUICamera != null) {
			if(bLock) {
				oUICamera.LockInput("UIWindowManager.WindowAnimation");
			} else {
				oUICamera.UnlockInput("UIWindowManager.WindowAnimation", true);
			}
		}
	}
	
	
	//----------------------------------------------------------
	//	input
	//----------------------------------------------------------
	protected virtual bool IsBackInputEnabled() {
		bool bIsBackInputEnabled = false;
		// All conditions must hold, so an open window still animating returns false.
		if (UIRenrenorCamera.HasInstance()
            && !UIRenrenorCamera.GetInstance().IsInputLocked() 
            && IsOpen() && !IsAnimating() && UIPopupManager.GetInstance().IsFreePopup()) {
			bIsBackInputEnabled = true;
		}
		return bIsBackInputEnabled;
	}
	
	protected virtual void OnInputBack() {
		UIWindowManager.GoBack();
	}
}
