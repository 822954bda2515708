/*
 * Holds a float as text and converts it on every read and write, so that through implicit
 * operators it can stand in for a float.
 */
using UnityEngine;

namespace Solmevio.Utils
{
	public struct EncodedFloat
	{
		private string m_sValue;
		
		public EncodedFloat (string sValue)
		{
			m_sValue = sValue;
		}
		
		public EncodedFloat (float fValue)
		{
			m_sValue = ConvertToString(fValue);
		}
		
		/// <summary>
		/// Both parsing and formatting use the current culture. A malformed string given to the
		/// constructor throws only when it is converted to float.
		/// </summary>
		private static float ConvertToFloat(string s)
		{
			return float.Parse(s);
		}
		
		private static string ConvertToString(float f)
		{
			return f.ToString("g");
		}
		
		/// <summary>
		/// A default struct holds null, which reads as "0".
		/// </summary>
		public string GetValue()
		{
			if (string.IsNullOrEmpty(m_sValue))
				return ConvertToString(0);
			return m_sValue;
		}
		
		/// <summary>
		/// Returns the parsed float's own formatting, not the stored text.
		/// </summary>
		public override string ToString ()
		{
			return ((float)this).ToString();
		}
		
		public static implicit operator float (EncodedFloat stFloat)
		{
			return ConvertToFloat(stFloat.GetValue());
		}
		
		public static implicit operator EncodedFloat (float f)
		{
			return new EncodedFloat(f);
		}
		
		public static implicit operator EncodedFloat	(string s)
		{
			return new EncodedFloat(s);
		}
		
		/// <summary>
		/// Decodes the value, adds 1 and encodes the result again.
		/// </summary>
		public static EncodedFloat operator++(EncodedFloat stFloat)
		{
			return (EncodedFloat)(((float)stFloat)+1);
		}
		
		public static EncodedFloat operator--(EncodedFloat stFloat)
		{
			return (EncodedFloat)(((float)stFloat)-1);
		}
	}
}
