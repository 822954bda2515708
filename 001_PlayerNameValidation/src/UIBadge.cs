/*
 * Shows a count on a badge that is hidden for zero or negative values. When asked to animate, it
 * punches upward only if the count rose above the last value passed in.
 */
using UnityEngine;

using Solmevio.Utils;

public class UIBadge : AutoReferenceMonoBehaviour 
{
	[SerializeField]
	protected UILabel m_labelAmount = null;

	protected int m_iCount = 0;

	public void SetCount(int iCount, bool bAnimate = false)
	{
		if (m_labelAmount != null)
		{
			if (iCount > 0)
			{
				gameObject.SetActive(true);
				m_labelAmount.text = RenrenorGeneralUtility.ThousandFormat(iCount, false);

				if(bAnimate && iCount > m_iCount)
				{
					PunchPosition.Do(gameObject, new Vector3(0f, 43f, 0f), 0.8f, 0f);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		// Stored even when the label is missing, so the next rise is measured from the last
		// requested count.
		m_iCount = iCount;
	}
}
