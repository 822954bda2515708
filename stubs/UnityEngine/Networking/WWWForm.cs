// Stand-in for the Unity engine: UnityEngine.WWWForm, the body of a form POST. Text fields alone make
// application/x-www-form-urlencoded data; with binary data it is multipart/form-data.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<string> m_pNames = new List<string>();
		private readonly List<byte[]> m_pValues = new List<byte[]>();
		private readonly List<string> m_pFileNames = new List<string>();
		private readonly List<string> m_pMimeTypes = new List<string>();
		private readonly string m_sBoundary = System.Guid.NewGuid().ToString("N");
		private bool m_bContainsFiles;

		public void AddField(string fieldName, string value)
		{
			Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, null);
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_bContainsFiles = true;
			Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> pHeaders = new Dictionary<string, string>();
				pHeaders["Content-Type"] = m_bContainsFiles ? "multipart/form-data; boundary=\"" + m_sBoundary + "\"" : "application/x-www-form-urlencoded";
				return pHeaders;
			}
		}

		public byte[] data
		{
			get { return m_bContainsFiles ? MultipartData() : UrlEncodedData(); }
		}

		private void Add(string sName, byte[] pValue, string sFileName, string sMimeType)
		{
			m_pNames.Add(sName);
			m_pValues.Add(pValue);
			m_pFileNames.Add(sFileName);
			m_pMimeTypes.Add(sMimeType);
		}

		private byte[] UrlEncodedData()
		{
			StringBuilder pText = new StringBuilder();
			for (int i = 0; i < m_pNames.Count; i++)
			{
				if (i > 0)
					pText.Append('&');
				pText.Append(HttpUtility.UrlEncode(m_pNames[i])).Append('=').Append(HttpUtility.UrlEncode(m_pValues[i]));
			}
			return Encoding.ASCII.GetBytes(pText.ToString());
		}

		private byte[] MultipartData()
		{
			MemoryStream pStream = new MemoryStream();
			for (int i = 0; i < m_pNames.Count; i++)
			{
				string sHead = "--" + m_sBoundary + "\r\n";
				if (m_pFileNames[i] == null)
					sHead += "Content-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + m_pNames[i] + "\"\r\n\r\n";
				else
					sHead += "Content-disposition: form-data; name=\"" + m_pNames[i] + "\"; filename=\"" + m_pFileNames[i] + "\"\r\nContent-Type: " + m_pMimeTypes[i] + "\r\n\r\n";
				Write(pStream, Encoding.UTF8.GetBytes(sHead));
				Write(pStream, m_pValues[i]);
				Write(pStream, Encoding.ASCII.GetBytes("\r\n"));
			}
			Write(pStream, Encoding.ASCII.GetBytes("--" + m_sBoundary + "--\r\n"));
			return pStream.ToArray();
		}

		private static void Write(MemoryStream pStream, byte[] pBytes)
		{
			pStream.Write(pBytes, 0, pBytes.Length);
		}
	}
}
