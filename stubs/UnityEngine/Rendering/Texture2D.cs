// Stand-in for the Unity engine: UnityEngine.Texture2D. No pixels are decoded or kept: LoadImage reads
// only the size from a PNG or JPEG header. Data that is no image gives Unity's 8x8 "missing" texture.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private const int MISSING_SIZE = 8;

		public Texture2D(int width, int height)
		{
			m_iWidth = width;
			m_iHeight = height;
		}

		public bool LoadImage(byte[] data)
		{
			int iWidth;
			int iHeight;
			bool bImage = ReadPngSize(data, out iWidth, out iHeight) || ReadJpegSize(data, out iWidth, out iHeight);
			m_iWidth = bImage ? iWidth : MISSING_SIZE;
			m_iHeight = bImage ? iHeight : MISSING_SIZE;
			return bImage;
		}

		// PNG: 8-byte signature, then the IHDR chunk with width and height as big-endian ints.
		private static bool ReadPngSize(byte[] pData, out int iWidth, out int iHeight)
		{
			iWidth = 0;
			iHeight = 0;
			if (pData == null || pData.Length < 24 || pData[0] != 0x89 || pData[1] != 'P' || pData[2] != 'N' || pData[3] != 'G'
				|| pData[12] != 'I' || pData[13] != 'H' || pData[14] != 'D' || pData[15] != 'R')
				return false;

			iWidth = (pData[16] << 24) | (pData[17] << 16) | (pData[18] << 8) | pData[19];
			iHeight = (pData[20] << 24) | (pData[21] << 16) | (pData[22] << 8) | pData[23];
			return true;
		}

		// JPEG: walk the segments up to a start-of-frame marker (C0..CF except C4, C8, CC).
		private static bool ReadJpegSize(byte[] pData, out int iWidth, out int iHeight)
		{
			iWidth = 0;
			iHeight = 0;
			if (pData == null || pData.Length < 4 || pData[0] != 0xFF || pData[1] != 0xD8)
				return false;

			int i = 2;
			while (i + 9 < pData.Length && pData[i] == 0xFF)
			{
				int iMarker = pData[i + 1];
				int iLength = (pData[i + 2] << 8) | pData[i + 3];
				if (iMarker >= 0xC0 && iMarker <= 0xCF && iMarker != 0xC4 && iMarker != 0xC8 && iMarker != 0xCC)
				{
					iHeight = (pData[i + 5] << 8) | pData[i + 6];
					iWidth = (pData[i + 7] << 8) | pData[i + 8];
					return true;
				}
				i += 2 + iLength;
			}
			return false;
		}
	}
}
