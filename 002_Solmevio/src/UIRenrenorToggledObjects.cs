using UnityEngine;

/// <summary>
/// Two sets of objects shown one at a time: the "on" set while toggled on, the "off" set while off.
/// </summary>
public class UIRenrenorToggledObjects : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected GameObject[] m_vObjectsOn = new GameObject[0];

	[SerializeField]
	protected GameObject[] m_vObjectsOff = new GameObject[0];

	/// <summary>
	/// The state the prefab is authored in; Toggle() flips from it.
	/// </summary>
	[SerializeField]
	protected bool m_bToggle = false;

	#endregion
	#region Public interface

	public void SetToggle(bool bToggle)
	{
		m_bToggle = bToggle;
		SetActive(m_vObjectsOn, bToggle);
		SetActive(m_vObjectsOff, !bToggle);
	}

	public void Toggle()
	{
		SetToggle(!m_bToggle);
	}

	#endregion
	#region Private methods

	private static void SetActive(GameObject[] vObjects, bool bActive)
	{
		if (vObjects == null)
		{
			return;
		}

		for (int i = 0; i < vObjects.Length; i++)
		{
			if (vObjects[i] != null)
			{
				vObjects[i].SetActive(bActive);
			}
		}
	}

	#endregion
}
