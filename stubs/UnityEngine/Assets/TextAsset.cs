// Stand-in for the Unity engine: UnityEngine.TextAsset (a text or binary data file under Resources).
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_aBytes;

		internal TextAsset(string sName, byte[] aBytes)
		{
			name = sName;
			m_aBytes = aBytes;
		}

		// Decoded as UTF-8, or as the byte order mark says.
		public string text
		{
			get
			{
				using (StreamReader pReader = new StreamReader(new MemoryStream(m_aBytes), Encoding.UTF8, true))
					return pReader.ReadToEnd();
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
