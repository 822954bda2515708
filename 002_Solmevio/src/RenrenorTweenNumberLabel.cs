using System.Globalization;
using Solmevio.Utils;
using UnityEngine;

/// <summary>
/// Counts the number shown by the label on its object from one value to another (whole numbers,
/// grouped by thousands as the game writes amounts). The values are read off the label: take the
/// start before the label changes and the end after.
/// </summary>
public class RenrenorTweenNumberLabel : UITweener
{
	#region Fields

	public long from = 0;

	public long to = 0;

	private UILabel m_pLabel;

	#endregion
	#region UITweener

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UILabel pLabel = GetLabel();
		if (pLabel != null)
		{
			long iValue = (long)System.Math.Round(from + (to - from) * (double)factor);
			pLabel.text = RenrenorGeneralUtility.ThousandFormat(iValue, false);
		}
	}

	public override void SetStartToCurrentValue()
	{
		from = ReadLabelValue();
	}

	public override void SetEndToCurrentValue()
	{
		to = ReadLabelValue();
	}

	#endregion
	#region Private methods

	private UILabel GetLabel()
	{
		if (m_pLabel == null)
		{
			m_pLabel = GetComponent<UILabel>();
		}
		return m_pLabel;
	}

	/// <summary>
	/// The number written in the label, its grouping left out ("12,345" reads 12345); 0 when it
	/// holds no digits.
	/// </summary>
	private long ReadLabelValue()
	{
		UILabel pLabel = GetLabel();
		if (pLabel == null)
		{
			return 0;
		}

		string sText = pLabel.text;
		long iValue = 0;
		bool bNegative = false;
		bool bDigits = false;
		for (int i = 0; i < sText.Length; i++)
		{
			char c = sText[i];
			if (c >= '0' && c <= '9')
			{
				iValue = iValue * 10 + (c - '0');
				bDigits = true;
			}
			else if (c == '-' && !bDigits)
			{
				bNegative = true;
			}
			else if (bDigits && char.GetUnicodeCategory(c) != UnicodeCategory.OtherPunctuation && !char.IsWhiteSpace(c))
			{
				// Past the number (a unit or a decimal part in another format): stop here.
				break;
			}
		}
		return bNegative ? -iValue : iValue;
	}

	#endregion
}
