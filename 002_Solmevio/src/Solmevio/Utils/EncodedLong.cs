/*
 * Holds a long as lowercase hexadecimal text, in the same way as EncodedInt. It converts on every
 * read and write through implicit operators.
 */
namespace Solmevio.Utils
{
	public struct EncodedLong
	{
		private string m_sValue;
		
		public EncodedLong (string sValue)
		{
			m_sValue = sValue;
		}
		
		public EncodedLong (long iValue)
		{
			m_sValue = ConvertToString(iValue);
		}
		
		private static long ConvertToLong(string s)
		{
			// Two's complement hex lets negatives round-trip: -1 is stored as sixteen "f" digits
			// and parses back to -1.
			return long.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);
		}
		
		private static string ConvertToString(long i)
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
			return ((long)this).ToString();
		}
		
		public static implicit operator long (EncodedLong stLong)
		{
			return ConvertToLong(stLong.GetValue());
		}
		
		public static implicit operator EncodedLong (long i)
		{
			return new EncodedLong(i);
		}
		
		public static implicit operator EncodedLong	(string s)
		{
			return new EncodedLong(s);
		}
		
		/// <summary>
		/// Decodes the value, adds 1 and encodes the result again as hex.
		/// </summary>
		public static EncodedLong operator++(EncodedLong stLong)
		{
			return (EncodedLong)(((long)stLong)+1);
		}
		
		public static EncodedLong operator--(EncodedLong stLong)
		{
			return (EncodedLong)(((long)stLong)-1);
		}
	}
}
