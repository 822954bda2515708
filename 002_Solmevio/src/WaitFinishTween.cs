using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waits until every tweener has finished (a tweener disables itself at its end). Null entries
/// and tweeners on inactive objects, which never advance, are skipped.
/// </summary>
public class WaitFinishTween<T> : CustomYieldInstruction where T : UITweener
{
	private readonly IList<T> m_lTweens;

	public WaitFinishTween(IList<T> lTweens)
	{
		m_lTweens = lTweens;
	}

	public override bool keepWaiting
	{
		get
		{
			if (m_lTweens != null)
			{
				for (int i = 0; i < m_lTweens.Count; i++)
				{
					if (m_lTweens[i] != null && m_lTweens[i].isActiveAndEnabled)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
