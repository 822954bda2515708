/*
 * Sets the target widget's alpha to zero on Awake; Reset defaults the target to this object's
 * widget.
 */
using UnityEngine;

public class UIHideOnAwake : MonoBehaviour
{
	[SerializeField] protected UIWidget m_pTarget;

	protected void Awake()
	{
		if (m_pTarget != null)
		{
			m_pTarget.alpha = 0.0f;
		}
	}

	protected void Reset()
	{
		m_pTarget = GetComponent<UIWidget>();
	}
}
