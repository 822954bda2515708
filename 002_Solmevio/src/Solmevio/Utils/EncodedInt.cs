/*
 * Holds an int as lowercase hexadecimal text, so 255 is stored as "ff". It converts on every read
 * and write through implicit operators.
 */
using System.Globalization;

namespace Solmevio.Utils
{
	public struct EncodedInt
	{
		private string m_sValue;
		
		public EncodedInt (string sValue)
		{
			m_sValue = sValue;
		}
		
		public EncodedInt (int iValue)
		{
			m_sValue = ConvertToString(iValue);
		}
		
		private static int ConvertToInt(string s)
		{
			// AllowHexSpecifier reads the digits as two's complement bits, so -1, stored as
			// "ffffffff", parses back to -1.
			return int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);
		}
		
		private static string ConvertToString(int i)
		{
			return i.ToString("x");
		}
		
		public string GetValue()
		{
			// A default struct holds null, which reads as zero.
			if (string.IsNullOrEmpty(m_sValue))
				return ConvertToString(0);
			return m_sValue;
		}
		
		public override string ToString ()
		{
			// Returns the decimal form, not the stored hex.
			return ((int)this).ToString();
		}
		
		public static implicit operator int (EncodedInt stInt)
		{
			return ConvertToInt(stInt.GetValue());
		}
		
		public static implicit operator EncodedInt (int i)
		{
			return new EncodedInt(i);
		}
		
		public static implicit operator EncodedInt	(string s)
		{
			return new EncodedInt(s);
		}
		
		/// <summary>
		/// Decodes the value, adds 1 and encodes the result again as hex.
		/// </summary>
		public static EncodedInt operator++(EncodedInt stInt)
		{
			return (EncodedInt)(((int)stInt)+1);
		}
		
		public static EncodedInt operator--(EncodedInt stInt)
		{
			return (EncodedInt)(((int)stInt)-1);
		}
	}
}
