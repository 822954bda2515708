using UnityEngine;

/// <summary>
/// An on/off button (sound, music) that shows one sprite while on and another while off.
/// </summary>
public class UIImageToggleButton : MonoBehaviour
{
	#region Fields

	[SerializeField]
	protected UISprite m_pSprite;

	[SerializeField]
	protected string m_sSpriteOn = "";

	[SerializeField]
	protected string m_sSpriteOff = "";

	[SerializeField]
	protected bool m_bIsOn = true;

	#endregion
	#region Public interface

	public bool isOn
	{
		get { return m_bIsOn; }
		set
		{
			m_bIsOn = value;
			if (m_pSprite == null)
			{
				m_pSprite = GetComponentInChildren<UISprite>(true);
			}
			if (m_pSprite != null)
			{
				m_pSprite.spriteName = value ? m_sSpriteOn : m_sSpriteOff;
			}
		}
	}

	#endregion
}
