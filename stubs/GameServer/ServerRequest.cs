// Stand-in for the game's own web server: one call as the client sends it. The act is the path after
// "api/"; the fields come from the form body (in the client's order) and the query string. Fields the
// client compressed (GZip + Base64, counted in header "b") are uncompressed here; header "sig" is
// MD5(act + the field values in order + secret), lowercase hex.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public class ServerRequest
	{
		#region Fields

		private readonly List<KeyValuePair<string, string>> m_lFormFields = new List<KeyValuePair<string, string>>();
		private readonly Dictionary<string, string> m_dFields = new Dictionary<string, string>();

		public string m_sAct;
		public string m_sSignature;
		public readonly Stopwatch m_pClock = Stopwatch.StartNew();

		#endregion
		#region Reading

		public ServerRequest(string sAct, HttpListenerRequest pRequest)
		{
			m_sAct = sAct;
			m_sSignature = pRequest.Headers["sig"];

			foreach (string sKey in pRequest.QueryString.AllKeys)
			{
				if (sKey != null)
				{
					m_dFields[sKey] = pRequest.QueryString[sKey];
				}
			}

			if (pRequest.HasEntityBody)
			{
				string sBody;
				using (StreamReader pReader = new StreamReader(pRequest.InputStream, Encoding.UTF8))
				{
					sBody = pReader.ReadToEnd();
				}
				int iCompressed;
				int.TryParse(pRequest.Headers["b"], NumberStyles.Integer, CultureInfo.InvariantCulture, out iCompressed);
				ReadForm(sBody, iCompressed > 0);
			}
		}

		private void ReadForm(string sBody, bool bCompressed)
		{
			foreach (string sPair in sBody.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int iEqual = sPair.IndexOf('=');
				string sKey = WebUtility.UrlDecode(iEqual < 0 ? sPair : sPair.Substring(0, iEqual));
				string sValue = iEqual < 0 ? string.Empty : WebUtility.UrlDecode(sPair.Substring(iEqual + 1));
				if (bCompressed)
				{
					sValue = UnCompress(sValue);
				}
				// A retried client request repeats its whole form; a field counts once, in its first place.
				int iIndex = m_lFormFields.FindIndex(pField => pField.Key == sKey);
				if (iIndex >= 0)
				{
					m_lFormFields[iIndex] = new KeyValuePair<string, string>(sKey, sValue);
				}
				else
				{
					m_lFormFields.Add(new KeyValuePair<string, string>(sKey, sValue));
				}
				m_dFields[sKey] = sValue;
			}
		}

		/// <summary>
		/// The client's compressed text starts with 'H' (the GZip magic in Base64); anything that does
		/// not decode as GZip was sent plain (short values are never compressed).
		/// </summary>
		private static string UnCompress(string sValue)
		{
			if (sValue.Length == 0 || sValue[0] != 'H')
			{
				return sValue;
			}
			try
			{
				using (GZipStream pZip = new GZipStream(new MemoryStream(Convert.FromBase64String(sValue)), CompressionMode.Decompress))
				using (StreamReader pReader = new StreamReader(pZip, Encoding.UTF8))
				{
					return pReader.ReadToEnd();
				}
			}
			catch (Exception)
			{
				return sValue;
			}
		}

		#endregion
		#region Fields access

		public bool Has(string sKey)
		{
			return m_dFields.ContainsKey(sKey);
		}

		public string Get(string sKey, string sDefault = null)
		{
			string sValue;
			return m_dFields.TryGetValue(sKey, out sValue) ? sValue : sDefault;
		}

		public int GetInt(string sKey, int iDefault = 0)
		{
			int iValue;
			return int.TryParse(Get(sKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue) ? iValue : iDefault;
		}

		#endregion
		#region Signature

		public static string ToMD5(string sText)
		{
			byte[] vHash = MD5.HashData(Encoding.UTF8.GetBytes(sText));
			return Convert.ToHexString(vHash).ToLowerInvariant();
		}

		/// <summary>
		/// A signed call (a form POST) must carry the client's signature of its act and values; a call
		/// without a form (downloads, the server list) is not signed.
		/// </summary>
		public bool IsSignatureValid(string sSecret)
		{
			if (m_lFormFields.Count == 0)
			{
				return true;
			}

			StringBuilder pRaw = new StringBuilder(m_sAct);
			foreach (KeyValuePair<string, string> pField in m_lFormFields)
			{
				pRaw.Append(pField.Value);
			}
			pRaw.Append(sSecret);
			return m_sSignature != null && string.Equals(m_sSignature, ToMD5(pRaw.ToString()), StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}
}
