using UnityEngine;

/// <summary>
/// An overlay panel kept by UIFrameManager, independent of the window history and the popup
/// stack. Open activates the content and runs OnWake and AfterWake; Close runs OnClose and
/// deactivates the content, and OnSleep follows once the content is off (a subclass may fade it
/// out first, IsAnimating is true meanwhile).
/// </summary>
public abstract class UIFrame : UIRenrenorPanel
{
	private bool m_bIsOpen = false;
	private bool m_bIsAnimating = false;

	#region UIRenrenorPanel
	public override bool IsOpen()
	{
		return m_bIsOpen;
	}

	public override bool IsAnimating()
	{
		return m_bIsAnimating;
	}

	public override void Open()
	{
		if (IsOpen())
		{
			return;
		}
		m_bIsOpen = true;
		m_bIsAnimating = false;

		SetContentActive(true);
		OnWake();
		AfterWake();
	}

	public override bool Close()
	{
		if (!IsOpen())
		{
			return false;
		}
		m_bIsOpen = false;
		m_bIsAnimating = true;

		OnClose();
		SetContentActive(false);
		return true;
	}
	#endregion

	/// <summary>
	/// Shows or hides the frame. Hiding a closed frame ends its close with OnSleep; an open frame
	/// stays shown (a late fade-out end of an earlier close is ignored).
	/// </summary>
	protected virtual void SetContentActive(bool bActive)
	{
		if (!bActive && m_bIsOpen)
		{
			return;
		}
		gameObject.SetActive(bActive);

		if (!bActive && !m_bIsOpen && m_bIsAnimating)
		{
			m_bIsAnimating = false;
			OnSleep();
		}
	}
}
