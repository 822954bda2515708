using UnityEngine;

/// <summary>
/// A RenrenorContentSwitch set up on a prefab: of its contents only the one chosen by index is
/// shown (through its UIPlayTween when m_bPlayTween is set).
/// </summary>
public class UIRenrenorContentSwitch : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected Transform[] m_vContents = new Transform[0];

	[SerializeField]
	protected bool m_bPlayTween = false;

	protected RenrenorContentSwitch m_pSwitch;

	#endregion
	#region Public interface

	/// <summary>
	/// An index outside the contents (e.g. -1) hides them all.
	/// </summary>
	public void SetEnabled(int iIndex)
	{
		RenrenorContentSwitch pSwitch = GetSwitch();
		if (m_vContents != null && iIndex >= 0 && iIndex < m_vContents.Length)
		{
			pSwitch.SetEnabled(m_vContents[iIndex]);
		}
		else
		{
			pSwitch.SetEnabled(null);
		}
	}

	#endregion
	#region Private methods

	private RenrenorContentSwitch GetSwitch()
	{
		if (m_pSwitch == null)
		{
			m_pSwitch = new RenrenorContentSwitch();
			if (m_vContents != null)
			{
				m_pSwitch.AddRange(m_vContents);
			}
			m_pSwitch.SetDefaultPlayTween(m_bPlayTween);
		}
		return m_pSwitch;
	}

	#endregion
}
