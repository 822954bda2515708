using System;
using UnityEngine;

/// <summary>
/// A named look that UIRenrenorLabel/UIRenrenorSprite take through SetStyle: a colour per
/// ESpriteState (a style may define only the first ones) and, for sprites, an optional sprite name.
/// </summary>
[Serializable]
public class SpriteStyle
{
	#region Fields

	public string m_sName = "";

	public string m_sSpriteName = "";

	public Color[] m_vColors = new Color[0];

	#endregion
	#region Public interface

	public bool HasColor(int iState)
	{
		return m_vColors != null && iState >= 0 && iState < m_vColors.Length;
	}

	/// <summary>
	/// The colour for that ESpriteState, white when the style does not define it.
	/// </summary>
	public Color GetColor(int iState)
	{
		return HasColor(iState) ? m_vColors[iState] : Color.white;
	}

	#endregion
}
