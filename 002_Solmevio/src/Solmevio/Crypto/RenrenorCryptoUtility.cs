/*
 * Hashes text to hex strings with MD5 or SHA-1, optionally mixing in a secret. The secret is held
 * in a static property shared by every caller.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

namespace Solmevio.Crypto
{
	public class RenrenorCryptoUtility
	{
		private static string secret = string.Empty;
		public static string SECRET
		{
			get { return secret; }
			set { secret = value; }
		}
		
		/// <summary>
		/// An explicit sSecret is appended to the text; otherwise the shared SECRET is appended
		/// when it is non-empty. Each of the 16 digest bytes becomes two lowercase hex digits,
		/// giving 32 characters.
		/// </summary>
		public static string ToMD5(string sText, string sSecret = null)
		{
			if (sSecret == null && SECRET != string.Empty)
				sText += SECRET;
			else if (sText != null)
				sText += sSecret;
			
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] dataToHash = encoding.GetBytes(sText);
			MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
			byte[] reply = x.ComputeHash(dataToHash);
			
			string sReplyString = string.Empty;
			for (int i = 0; i < reply.Length; i++)
			{
				sReplyString += System.Convert.ToString(reply[i], 16).PadLeft(2, '0');
			}
			sReplyString = sReplyString.PadLeft(32, '0');
			return sReplyString;
		}

		/// <summary>
		/// Wraps the text in SECRET on both sides when it is set, and returns 40 uppercase hex
		/// digits.
		/// </summary>
		public static string ToSHA1(string sText)
		{
			if (SECRET != string.Empty)
				sText = SECRET + sText + SECRET;

			UTF8Encoding encoding = new UTF8Encoding();
			byte[] dataToHash = encoding.GetBytes(sText);
			SHA1CryptoServiceProvider x = new SHA1CryptoServiceProvider();
			byte[] reply = x.ComputeHash(dataToHash);
			StringBuilder builder = new StringBuilder();
			foreach (byte b in reply)
			{
				string hex = b.ToString("X2");
				builder.Append(hex);
			}
			
			return builder.ToString();
		}
	}
}
