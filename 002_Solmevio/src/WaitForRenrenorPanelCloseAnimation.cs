using UnityEngine;

/// <summary>
/// Waits while the panel is open, animating its close, or (a popup) waiting in the queue. A null
/// or destroyed panel ends the wait.
/// </summary>
public class WaitForRenrenorPanelCloseAnimation : CustomYieldInstruction
{
	private readonly UIRenrenorPanel m_pPanel;

	public WaitForRenrenorPanelCloseAnimation(UIRenrenorPanel pPanel)
	{
		m_pPanel = pPanel;
	}

	public override bool keepWaiting
	{
		get
		{
			if (m_pPanel == null)
			{
				return false;
			}
			UIPopup pPopup = m_pPanel as UIPopup;
			return m_pPanel.IsOpen() || m_pPanel.IsAnimating() || (pPopup != null && pPopup.IsQueued());
		}
	}
}
