/*
 * Copies the rest of one stream into another. When the source can seek, it fills a MemoryStream's
 * own buffer directly.
 */
using System.IO;

namespace Solmevio.Crypto
{
	internal static class StreamExtensions
	{
		public static void CopyTo(this Stream src, Stream dest)
		{
			// The buffer holds at most 8192 bytes, and less when a seekable source has fewer bytes
			// left.
			int size = (src.CanSeek) ? System.Math.Min(
				(int) (src.Length - src.Position), 0x2000) : 0x2000;

			var buffer = new byte[size];
			int n;
			do
			{
				n = src.Read(buffer, 0, buffer.Length);
				dest.Write(buffer, 0, n);
			} while (n != 0);
		}

		public static void CopyTo(this Stream src, MemoryStream dest)
		{
			if (src.CanSeek)
			{
				var pos = (int)dest.Position;
				// The destination grows to its position plus the source's remaining bytes, which
				// are read straight into its buffer.
				var length = ((int) (src.Length - src.Position)) + pos;
				dest.SetLength(length);

				while (pos < length)
					pos += src.Read(dest.GetBuffer(), pos, length - pos);
			}
			else
				CopyTo(src, (Stream)dest);
		}
	}
}
