using UnityEngine;

/// <summary>
/// Waits until none of the UIPlayTweens is running. Null entries are skipped.
/// </summary>
public class WaitFinishPlayTween : CustomYieldInstruction
{
	private readonly UIPlayTween[] m_vTweens;

	public WaitFinishPlayTween(UIPlayTween[] vTweens)
	{
		m_vTweens = vTweens;
	}

	public override bool keepWaiting
	{
		get
		{
			if (m_vTweens != null)
			{
				for (int i = 0; i < m_vTweens.Length; i++)
				{
					if (m_vTweens[i] != null && m_vTweens[i].IsRunning())
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
