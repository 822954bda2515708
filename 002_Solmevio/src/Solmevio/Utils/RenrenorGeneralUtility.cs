/*
 * Static helpers for enums, number formatting, MD5 text, time, Hashtable conversion and condition
 * checks. The check path runs from IsValueInValidation, which handles '!' and '|', to
 * IsValueInSingleCondition, which picks the operator. It then compares numbers when TryGetNumber
 * and the condition both parse, and otherwise compares text through IsTextEqual.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Solmevio.Utils
{
	public static class RenrenorGeneralUtility
	{
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		/// <summary>
		/// Two-character operators come first, so "&gt;=5" is not read as '&gt;' followed by "=5".
		/// </summary>
		private static readonly string[] CONDITION_OPERATORS = { ">=", "<=", "!=", "==", ">", "<", "=" };

		#region Enums
		/// <summary>
		/// Parses an enum name (any case) or number; a null, empty or unknown text gives eDefault.
		/// </summary>
		public static T ConvertEnum<T>(string sValue, T eDefault) where T : struct, Enum
		{
			T eResult;
			// Enum.TryParse also accepts a numeric text with no matching member; "99" gives the
			// value 99 cast to T.
			if (!string.IsNullOrEmpty(sValue) && Enum.TryParse<T>(sValue.Trim(), true, out eResult))
			{
				return eResult;
			}
			return eDefault;
		}

		public static T ConvertEnum<T>(string sValue) where T : struct, Enum
		{
			return ConvertEnum<T>(sValue, default(T));
		}

		public static T[] ConvertEnumArray<T>(string[] vValues) where T : struct, Enum
		{
			if (vValues == null)
			{
				return new T[0];
			}
			T[] vResult = new T[vValues.Length];
			for (int i = 0; i < vValues.Length; i++)
			{
				// An entry that cannot be parsed becomes default(T), so the result keeps the
				// input's length and order.
				vResult[i] = ConvertEnum<T>(vValues[i]);
			}
			return vResult;
		}
		#endregion

		#region Text
		public static string GetFirstWord(string sText)
		{
			if (string.IsNullOrEmpty(sText))
			{
				return sText;
			}
			// A null separator array splits on any whitespace, and RemoveEmptyEntries skips
			// leading and repeated spaces. So "  a b" gives "a", and text that is only whitespace
			// gives empty. Null or empty input is returned unchanged.
			string[] vWords = sText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			return vWords.Length > 0 ? vWords[0] : string.Empty;
		}

		/// <summary>
		/// Digits grouped by thousands, e.g. 12345 gives "12,345"; bInvariant false groups with the
		/// current culture's separator.
		/// </summary>
		public static string ThousandFormat(long iValue, bool bInvariant = true)
		{
			// The final "0" keeps zero as "0"; -1234 gives "-1,234".
			return iValue.ToString("#,0", bInvariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
		}

		public static string ThousandFormat(int iValue, bool bInvariant = true)
		{
			return ThousandFormat((long)iValue, bInvariant);
		}

		/// <summary>
		/// As ThousandFormat, with up to two decimals, e.g. 1234.5 gives "1,234.5".
		/// </summary>
		public static string ThousandFormatFloat(float fValue, bool bInvariant)
		{
			// Rounds to two decimals and drops trailing zeros, so 2.0 gives "2" and 1234.567 gives
			// "1,234.57".
			return fValue.ToString("#,0.##", bInvariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
		}

		public static string ToMD5(string sText)
		{
			// Null is hashed as empty text. The 16 hash bytes become 32 lowercase hex characters.
			byte[] vHash = MD5.HashData(Encoding.UTF8.GetBytes(sText ?? string.Empty));
			StringBuilder pBuilder = new StringBuilder(vHash.Length * 2);
			foreach (byte b in vHash)
			{
				pBuilder.Append(b.ToString("x2"));
			}
			return pBuilder.ToString();
		}
		#endregion

		#region Time
		public static long SecondsToTick(float fSeconds)
		{
			// Truncates toward zero; 1.5 seconds gives 15,000,000 ticks of 100 ns.
			return (long)(fSeconds * TimeSpan.TicksPerSecond);
		}

		/// <summary>
		/// Whole seconds since 1970-01-01 UTC.
		/// </summary>
		public static long ToUnixDate(DateTime pDate)
		{
			// ToUniversalTime treats a date of Unspecified kind as local, and the cast drops any
			// fraction of a second.
			return (long)(pDate.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
		}
		#endregion

		#region Collections
		public static void Swap<T>(ref T pFirst, ref T pSecond)
		{
			T pTemp = pFirst;
			pFirst = pSecond;
			pSecond = pTemp;
		}

		public static Dictionary<TKey, TValue> HashtabletoDictionary<TKey, TValue>(Hashtable pHashtable)
		{
			Dictionary<TKey, TValue> dResult = new Dictionary<TKey, TValue>();
			if (pHashtable != null)
			{
				foreach (DictionaryEntry pEntry in pHashtable)
				{
					// Keys that convert to the same TKey overwrite each other, and the last one in
					// Hashtable order wins.
					dResult[ConvertValue<TKey>(pEntry.Key)] = ConvertValue<TValue>(pEntry.Value);
				}
			}
			return dResult;
		}

		private static T ConvertValue<T>(object pValue)
		{
			if (pValue == null)
			{
				return default(T);
			}
			if (pValue is T)
			{
				return (T)pValue;
			}
			if (typeof(T) == typeof(string))
			{
				return (T)(object)Convert.ToString(pValue, CultureInfo.InvariantCulture);
			}
			// Convert.ChangeType throws when the value cannot convert; for example, "abc" to int
			// throws a FormatException.
			return (T)Convert.ChangeType(pValue, typeof(T), CultureInfo.InvariantCulture);
		}
		#endregion

		#region Validation
		/// <summary>
		/// Checks a value against a condition text: "5" or "==5" (equal), "!=5", ">5", ">=5", "<5",
		/// "<=5"; alternatives joined by '|' pass when any passes; a leading '!' negates the whole
		/// condition. Numbers compare as numbers, anything else as text without case; an enum matches
		/// its name or its number.
		/// </summary>
		public static bool IsValueInValidation(object pValue, string sCondition)
		{
			if (string.IsNullOrEmpty(sCondition))
			{
				// An empty or null condition passes every value.
				return true;
			}
			sCondition = sCondition.Trim();
			// "!=" is an operator, so only a '!' not followed by '=' negates. "!!x" negates twice
			// and checks x.
			if (sCondition.StartsWith("!") && !sCondition.StartsWith("!="))
			{
				return !IsValueInValidation(pValue, sCondition.Substring(1));
			}
			// Negation is stripped before the split, so "!a|b" means not (a or b).
			foreach (string sAlternative in sCondition.Split('|'))
			{
				if (IsValueInSingleCondition(pValue, sAlternative.Trim()))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsValueInSingleCondition(object pValue, string sCondition)
		{
			// With no operator prefix, the check is equality. For example, ">= 10" becomes
			// operator ">=" with the text "10".
			string sOperator = "==";
			foreach (string sCandidate in CONDITION_OPERATORS)
			{
				if (sCondition.StartsWith(sCandidate))
				{
					sOperator = sCandidate == "=" ? "==" : sCandidate;
					sCondition = sCondition.Substring(sCandidate.Length).Trim();
					break;
				}
			}

			double dValue = 0;
			double dCondition = 0;
			// When either side is not a number, the ordering operators return false; "abc" with
			// ">5" fails, while == and != fall back to text.
			bool bNumbers = TryGetNumber(pValue, out dValue) && double.TryParse(sCondition, NumberStyles.Float, CultureInfo.InvariantCulture, out dCondition);

			switch (sOperator)
			{
				case "==":
					return bNumbers ? dValue == dCondition : IsTextEqual(pValue, sCondition);
				case "!=":
					return bNumbers ? dValue != dCondition : !IsTextEqual(pValue, sCondition);
				case ">":
					return bNumbers && dValue > dCondition;
				case ">=":
					return bNumbers && dValue >= dCondition;
				case "<":
					return bNumbers && dValue < dCondition;
				case "<=":
					return bNumbers && dValue <= dCondition;
			}
			return false;
		}

		private static bool TryGetNumber(object pValue, out double dValue)
		{
			dValue = 0;
			if (pValue == null)
			{
				return false;
			}
			if (pValue is Enum)
			{
				// Goes through the underlying integer type, so an enum member valued 2 matches "2"
				// and ">1". A name such as "Red" matches through the text path.
				dValue = Convert.ToDouble(Convert.ChangeType(pValue, Enum.GetUnderlyingType(pValue.GetType())), CultureInfo.InvariantCulture);
				return true;
			}
			// bool and char are IConvertible but are left out here, so true compares only as text,
			// and "true" matches it without case.
			if (pValue is IConvertible && !(pValue is string) && !(pValue is bool) && !(pValue is char))
			{
				dValue = Convert.ToDouble(pValue, CultureInfo.InvariantCulture);
				return true;
			}
			// Strings and other objects count as numbers when their text parses, for example
			// "3.5".
			return double.TryParse(pValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
		}

		private static bool IsTextEqual(object pValue, string sCondition)
		{
			// A null value is compared as the word "null", so the condition "null" or "==null"
			// matches it.
			string sValue = pValue == null ? "null" : Convert.ToString(pValue, CultureInfo.InvariantCulture);
			return string.Equals(sValue, sCondition, StringComparison.OrdinalIgnoreCase);
		}
		#endregion
	}
}
