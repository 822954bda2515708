using System;
using UnityEngine;

/// <summary>
/// A row of tabs (UIToggles, one per tab) with optional contents, one per tab, of which only the
/// selected tab's is shown. A tab the player turns on becomes the selection and the listeners hear
/// it (new index, and old index for the two-argument ones); SetTabEnabled selects from code and
/// tells nobody, since the caller is the one that changes.
/// </summary>
public class UIRenrenorTabManager : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected UIToggle[] m_vTabs = new UIToggle[0];

	[SerializeField]
	protected GameObject[] m_vContents = new GameObject[0];

	[SerializeField]
	protected int m_iSelectedIndex = 0;

	protected Action<int> m_delOnTabChange;

	protected Action<int, int> m_delOnTabChangeFromTo;

	protected bool m_bUpdatingTabs = false;

	#endregion
	#region Unity

	protected void Awake()
	{
		for (int i = 0; i < m_vTabs.Length; i++)
		{
			if (m_vTabs[i] != null)
			{
				int iTab = i;
				EventDelegate.Add(m_vTabs[i].onChange, () => OnTabChanged(iTab));
			}
		}

		SetTabEnabled(m_iSelectedIndex);
	}

	#endregion
	#region Public interface

	public void AddOntabChangeEvent(Action<int> delOnTabChange)
	{
		m_delOnTabChange += delOnTabChange;
	}

	public void AddOntabChangeEvent(Action<int, int> delOnTabChange)
	{
		m_delOnTabChangeFromTo += delOnTabChange;
	}

	public int GetSelectedIndex()
	{
		return m_iSelectedIndex;
	}

	public void SetTabEnabled(int iTab)
	{
		m_iSelectedIndex = iTab;

		m_bUpdatingTabs = true;
		try
		{
			// The selected one first: in a toggle group it turns the others off, which a grouped
			// toggle would refuse to do by itself.
			if (iTab >= 0 && iTab < m_vTabs.Length && m_vTabs[iTab] != null)
			{
				m_vTabs[iTab].value = true;
			}

			for (int i = 0; i < m_vTabs.Length; i++)
			{
				if (i != iTab && m_vTabs[i] != null)
				{
					m_vTabs[i].value = false;
				}
			}
		}
		finally
		{
			m_bUpdatingTabs = false;
		}

		for (int i = 0; i < m_vContents.Length; i++)
		{
			if (m_vContents[i] != null)
			{
				m_vContents[i].SetActive(i == iTab);
			}
		}
	}

	#endregion
	#region Private methods

	private void OnTabChanged(int iTab)
	{
		if (m_bUpdatingTabs)
		{
			return;
		}

		if (!m_vTabs[iTab].value)
		{
			// A tab outside a toggle group can be clicked off; the selected one stays on. (A grouped
			// one goes off because another was turned on, which that one reports.)
			if (iTab == m_iSelectedIndex && m_vTabs[iTab].group == 0)
			{
				SetTabEnabled(iTab);
			}
			return;
		}

		if (iTab == m_iSelectedIndex)
		{
			return;
		}

		int iOldTab = m_iSelectedIndex;
		SetTabEnabled(iTab);

		if (m_delOnTabChange != null)
		{
			m_delOnTabChange(iTab);
		}

		if (m_delOnTabChangeFromTo != null)
		{
			m_delOnTabChangeFromTo(iTab, iOldTab);
		}
	}

	#endregion
}
