using UnityEngine;

/// <summary>
/// Shows a target while a source widget is out of sight, e.g. a "find me" button while the
/// player's row is scrolled out of its list. The source is out of sight when it is not visible
/// itself or lies outside the clip region of its clipping panel. Without a source the target is
/// left as SetTargetVisible put it.
/// </summary>
public class UIRenrenorWidgetVisibilityLink : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected GameObject m_pTarget;

	protected UIWidget m_pSource;

	#endregion
	#region Unity

	protected void LateUpdate()
	{
		if (m_pSource != null)
		{
			SetTargetVisible(!IsSourceInSight());
		}
	}

	#endregion
	#region Public interface

	public void SetSource(UIWidget pSource)
	{
		m_pSource = pSource;
	}

	public void SetTargetVisible(bool bVisible)
	{
		if (m_pTarget != null && m_pTarget.activeSelf != bVisible)
		{
			m_pTarget.SetActive(bVisible);
		}
	}

	#endregion
	#region Private methods

	private bool IsSourceInSight()
	{
		if (!m_pSource.isVisible)
		{
			return false;
		}

		UIPanel pPanel = NGUITools.FindInParents<UIPanel>(m_pSource.gameObject);
		if (pPanel == null || pPanel.clipping == UIPanel.Clipping.None)
		{
			return true;
		}

		// The widget's centre in the panel's space, against the clip region moved by the scroll.
		Vector3 vCentre = pPanel.cachedTransform.InverseTransformPoint(m_pSource.cachedTransform.position);
		Vector4 vClip = pPanel.finalClipRegion;
		return Mathf.Abs(vCentre.x - vClip.x) <= vClip.z * 0.5f && Mathf.Abs(vCentre.y - vClip.y) <= vClip.w * 0.5f;
	}

	#endregion
}
