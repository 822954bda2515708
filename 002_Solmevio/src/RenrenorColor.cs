using UnityEngine;

/// <summary>
/// A colour as NGUI text encoding writes it ([RRGGBB]text[-]); converts to and from Color freely.
/// </summary>
public struct RenrenorColor
{
	#region Fields

	private readonly Color m_pColor;

	#endregion
	#region Public interface

	public RenrenorColor(Color pColor)
	{
		m_pColor = pColor;
	}

	public static implicit operator RenrenorColor(Color pColor)
	{
		return new RenrenorColor(pColor);
	}

	public static implicit operator Color(RenrenorColor pColor)
	{
		return pColor.m_pColor;
	}

	/// <summary>
	/// The colour as six hex digits, red, green then blue (alpha left out), e.g. "FF8000".
	/// </summary>
	public string ToHex()
	{
		return ToByte(m_pColor.r).ToString("X2") + ToByte(m_pColor.g).ToString("X2") + ToByte(m_pColor.b).ToString("X2");
	}

	#endregion
	#region Private methods

	private static int ToByte(float fChannel)
	{
		return Mathf.Clamp(Mathf.RoundToInt(fChannel * 255f), 0, 255);
	}

	#endregion
}
