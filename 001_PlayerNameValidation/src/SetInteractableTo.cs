/*
 * Turns a Selectable off or on when named trigger events fire. One inspector list of event names
 * exists for each direction, and Awake subscribes both lists once.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.Trigger;

public class SetInteractableTo : MonoBehaviour 
{
	[SerializeField]
	private Selectable m_pSelectable;
	[SerializeField]
	private string[] m_lFalseInteractableTriggers = new string[] { };
	[SerializeField]
	private string[] m_lTrueInteractableEvents = new string[] { };

	protected virtual void OnValidate()
	{
		// Editor-time fallback to a Selectable on the same GameObject.
		if (m_pSelectable == null)
		{
			m_pSelectable = GetComponent<Selectable>();
		}
	}

	protected virtual void Awake()
	{
		for (int i = 0; i < m_lFalseInteractableTriggers.Length; i++)
		{
			string sEvent = m_lFalseInteractableTriggers[i];
			// Null or empty names are skipped instead of being subscribed.
			if (!string.IsNullOrEmpty(sEvent))
			{
				RenrenorTriggerManager.AddEvent(sEvent, SetInteractableToFalse);
			}
		}

		for (int i = 0; i < m_lTrueInteractableEvents.Length; i++)
		{
			string sEvent = m_lTrueInteractableEvents[i];
			if (!string.IsNullOrEmpty(sEvent))
			{
				RenrenorTriggerManager.AddEvent(sEvent, SetInteractableToTrue);
			}
		}
	}

	private void SetInteractableToFalse(RenrenorTriggerEvent pEvent)
	{
		m_pSelectable.interactable = false;
	}

	private void SetInteractableToTrue(RenrenorTriggerEvent pEvent)
	{
		m_pSelectable.interactable = true;
	}
}
