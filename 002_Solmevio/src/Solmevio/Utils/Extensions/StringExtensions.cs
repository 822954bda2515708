using System;
using System.Globalization;

namespace Solmevio.Utils.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Parses an enum member by name, ignoring case; an unknown name throws ArgumentException.
		/// </summary>
		public static T ParseEnum<T>(this string sValue) where T : struct, Enum
		{
			return (T)Enum.Parse(typeof(T), sValue.Trim(), true);
		}

		public static string FormatString(this string sFormat, params object[] vArgs)
		{
			return string.Format(sFormat, vArgs);
		}

		/// <summary>
		/// The float written in the text (invariant culture), or null when it is not a number.
		/// </summary>
		public static float? tryParseFloat(this string sValue)
		{
			float fValue;
			if (!string.IsNullOrEmpty(sValue) && float.TryParse(sValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			{
				return fValue;
			}
			return null;
		}

		public static float ToFloat(this string sValue, float fDefault)
		{
			float? fValue = sValue.tryParseFloat();
			return fValue.HasValue ? fValue.Value : fDefault;
		}
	}
}
