// Stand-in for the game's own web server: the picture of a collectable it has no file for, a small
// PNG (portrait 36x64 or landscape 64x36) in a colour taken from the collectable's id, with a frame.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class PlaceholderImage
	{
		private static readonly uint[] s_vCrcTable = CreateCrcTable();

		public static byte[] Create(string sId, bool bPortrait)
		{
			int iWidth = bPortrait ? 36 : 64;
			int iHeight = bPortrait ? 64 : 36;
			byte[] vColour = MD5.HashData(Encoding.UTF8.GetBytes(sId));

			// Each row: filter byte 0, then RGB pixels.
			byte[] vPixels = new byte[iHeight * (1 + iWidth * 3)];
			int iIndex = 0;
			for (int y = 0; y < iHeight; y++)
			{
				vPixels[iIndex++] = 0;
				for (int x = 0; x < iWidth; x++)
				{
					bool bFrame = x < 2 || y < 2 || x >= iWidth - 2 || y >= iHeight - 2;
					for (int c = 0; c < 3; c++)
					{
						vPixels[iIndex++] = bFrame ? (byte)255 : vColour[c];
					}
				}
			}

			MemoryStream pPng = new MemoryStream();
			pPng.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

			byte[] vHeader = new byte[13];
			WriteInt(vHeader, 0, iWidth);
			WriteInt(vHeader, 4, iHeight);
			vHeader[8] = 8; // bit depth
			vHeader[9] = 2; // truecolour RGB
			WriteChunk(pPng, "IHDR", vHeader);

			MemoryStream pData = new MemoryStream();
			using (ZLibStream pZip = new ZLibStream(pData, CompressionLevel.Optimal, true))
			{
				pZip.Write(vPixels, 0, vPixels.Length);
			}
			WriteChunk(pPng, "IDAT", pData.ToArray());
			WriteChunk(pPng, "IEND", new byte[0]);
			return pPng.ToArray();
		}

		private static void WriteInt(byte[] vBuffer, int iOffset, long iValue)
		{
			vBuffer[iOffset] = (byte)(iValue >> 24);
			vBuffer[iOffset + 1] = (byte)(iValue >> 16);
			vBuffer[iOffset + 2] = (byte)(iValue >> 8);
			vBuffer[iOffset + 3] = (byte)iValue;
		}

		private static void WriteChunk(Stream pStream, string sType, byte[] vData)
		{
			byte[] vChunk = new byte[12 + vData.Length];
			WriteInt(vChunk, 0, vData.Length);
			Encoding.ASCII.GetBytes(sType, 0, 4, vChunk, 4);
			Array.Copy(vData, 0, vChunk, 8, vData.Length);

			uint iCrc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + vData.Length; i++)
			{
				iCrc = s_vCrcTable[(iCrc ^ vChunk[i]) & 0xFF] ^ (iCrc >> 8);
			}
			WriteInt(vChunk, 8 + vData.Length, iCrc ^ 0xFFFFFFFF);
			pStream.Write(vChunk, 0, vChunk.Length);
		}

		private static uint[] CreateCrcTable()
		{
			uint[] vTable = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				vTable[n] = c;
			}
			return vTable;
		}
	}
}
