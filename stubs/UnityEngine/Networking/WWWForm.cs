// Stand-in for the Unity engine: UnityEngine.WWWForm, the body of a form POST: its text fields as
// application/x-www-form-urlencoded data.
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<string> m_pNames = new List<string>();
		private readonly List<byte[]> m_pValues = new List<byte[]>();

		public void AddField(string fieldName, string value)
		{
			m_pNames.Add(fieldName);
			// A null value becomes an empty field in this stub; Unity passes it on to
			// Encoding.GetBytes, which throws.
			m_pValues.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> pHeaders = new Dictionary<string, string>();
				pHeaders["Content-Type"] = "application/x-www-form-urlencoded";
				return pHeaders;
			}
		}

		public byte[] data
		{
			get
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
		}
	}
}
