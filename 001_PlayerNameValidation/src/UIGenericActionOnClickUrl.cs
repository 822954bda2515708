/*
 * Opens the URL under the last touch position on a label, either on release or, when
 * m_bFireOnPress is set, at press time, and raises the OnClickButton trigger whenever a URL was
 * found.
 */
using UnityEngine;
using UnityEngine.Events;
using Solmevio.Trigger;

public class UIGenericActionOnClickUrl : MonoBehaviour
{
	[System.Serializable]
	public class ClickedEvent : UnityEvent<string> {}

	[Tooltip("Assign an event to invoke will override the normal event")]
	public ClickedEvent m_EventToInvoke;

	[Tooltip("When true, fires event at OnPress instead of OnRelease. Useful for WebGL open url.")]
	public bool m_bFireOnPress;

	protected UILabel m_pLabel;

	protected UILabel GetLabel()
	{
		if (m_pLabel == null)
		{
			m_pLabel = GetComponent<UILabel>();
		}

		return m_pLabel;
	}

	private void OnClick()
	{
		if (m_bFireOnPress == false)
		{
			DoAction();
		}
	}

	private void OnPress(bool bPress)
	{
		if (bPress && m_bFireOnPress)
		{
			DoAction();
		}
	}

	protected void DoAction()
	{
		UILabel pLabel = GetLabel();

		if (pLabel != null)
		{
			string sUrl = pLabel.GetUrlAtPosition(UICamera.lastWorldPosition);

			if (!string.IsNullOrEmpty(sUrl))
			{
				// Only listeners assigned in the inspector count here; with none, the URL opens
				// directly instead of being handed to the event.
				if (m_EventToInvoke == null || m_EventToInvoke.GetPersistentEventCount() == 0)
				{
					GameUtility.OpenURL(sUrl);
				}
				else
				{
					m_EventToInvoke.Invoke(sUrl);
				}

				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnClickButton, this);
			}
		}
	}
}
