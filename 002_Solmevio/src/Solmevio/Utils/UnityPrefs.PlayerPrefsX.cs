using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Solmevio.Utils
{
	public static partial class UnityPrefs
	{
		/// <summary>
		/// PlayerPrefs for the types it lacks. A long is kept as its decimal text; a string array as
		/// one text of length-prefixed entries ("3:abc2:de"); a bool as the int 1 or 0.
		/// </summary>
		public static class PlayerPrefsX
		{
			/// <summary>
			/// 0 when nothing (or no number) is stored.
			/// </summary>
			public static long GetLong(string sKey)
			{
				long iValue;
				string sValue = PlayerPrefs.GetString(sKey, null);
				if (!string.IsNullOrEmpty(sValue) && long.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
				{
					return iValue;
				}
				return 0;
			}

			public static void SetLong(string sKey, long iValue)
			{
				PlayerPrefs.SetString(sKey, iValue.ToString(CultureInfo.InvariantCulture));
			}

			public static bool GetBool(string sKey, bool bDefault)
			{
				return PlayerPrefs.GetInt(sKey, bDefault ? 1 : 0) != 0;
			}

			/// <summary>
			/// Returns an empty array when nothing is stored or the stored text is not an array.
			/// </summary>
			public static string[] GetStringArray(string sKey)
			{
				string sValue = PlayerPrefs.GetString(sKey, null);
				if (string.IsNullOrEmpty(sValue))
				{
					return new string[0];
				}

				List<string> lValues = new List<string>();
				int iIndex = 0;
				while (iIndex < sValue.Length)
				{
					int iSeparator = sValue.IndexOf(':', iIndex);
					int iLength;
					if (iSeparator < 0 || !int.TryParse(sValue.Substring(iIndex, iSeparator - iIndex), NumberStyles.None, CultureInfo.InvariantCulture, out iLength) || iSeparator + 1 + iLength > sValue.Length)
					{
						return new string[0];
					}
					lValues.Add(sValue.Substring(iSeparator + 1, iLength));
					iIndex = iSeparator + 1 + iLength;
				}
				return lValues.ToArray();
			}

			public static void SetStringArray(string sKey, string[] vValues)
			{
				StringBuilder pBuilder = new StringBuilder();
				if (vValues != null)
				{
					foreach (string sEntry in vValues)
					{
						string sText = sEntry ?? string.Empty;
						pBuilder.Append(sText.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(sText);
					}
				}
				PlayerPrefs.SetString(sKey, pBuilder.ToString());
			}
		}
	}
}
