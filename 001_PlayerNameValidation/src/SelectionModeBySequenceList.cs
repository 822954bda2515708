using System;

/// <summary>
/// Gives names in a fixed order (Sequence, comma separated), starting over after the last; names the
/// mode may not give are skipped. The level does not matter.
/// </summary>
[Serializable]
public class SelectionModeBySequenceList : SelectionModBase
{
	public StringArray Sequence;

	int m_iIndex;

	public override string GetNext(int iLevel)
	{
		string[] vList = (Sequence != null) ? Sequence.List : null;
		if (vList == null || vList.Length == 0)
		{
			return null;
		}

		for (int i = 0; i < vList.Length; i++)
		{
			string sName = vList[m_iIndex % vList.Length];
			m_iIndex = (m_iIndex + 1) % vList.Length;
			if (IsAllowed(sName))
			{
				return sName;
			}
		}
		return null;
	}

	public override void Reset()
	{
		m_iIndex = 0;
	}
}
