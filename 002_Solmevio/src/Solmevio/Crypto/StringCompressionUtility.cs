using System;
using System.IO;
using Unity.IO.Compression;
using System.Text;

namespace Solmevio.Crypto
{
	/// <summary>
	/// Compress produces Base64 text of GZip data.
	/// </summary>
	public class StringCompressionUtility : IStringCompressionUtility
	{
		#region IStringCompressionUtility implementation
		public bool IsCompressed (string sString)
		{
			// The GZip magic bytes 1F 8B encode in Base64 to a leading 'H'. Text that starts
			// with 'H' is decoded and its first two bytes are checked for those magic bytes.
			if (sString == null || sString.Length == 0 || sString[0] != 'H')
				return false;
			try
			{
				var data = Convert.FromBase64String(sString);
				return data.Length >= 2 && data[0] == 0x1F && data[1] == 0x8B;
			}
			catch (FormatException)
			{
				return false;
			}
		}
		
		public string Compress (string sString)
		{
			var dataToCompress = CompressToArray(sString);
			return Convert.ToBase64String(dataToCompress);
		}

		private static byte[] CompressToArray(string sText)
		{
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
				{
					// The writer uses its default encoding, which is UTF-8, so it matches the
					// UTF-8 reader in UnCompress.
					using (StreamWriter writer = new StreamWriter(zip))
					{
						writer.Write(sText);
					}
				}
				// ToArray is read only after the GZip stream is disposed, because disposing it
				// flushes the last block and footer.
				return output.ToArray();
			}
		}
		
		public string UnCompress (string sString)
		{
			// Input that is not valid Base64 throws here.
			var dataToDecompress = Convert.FromBase64String(sString);
			using (MemoryStream input = new MemoryStream(dataToDecompress))
			{
				using (GZipStream zip = new GZipStream(input, CompressionMode.Decompress))
				{
					using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
					{
						string text = reader.ReadToEnd();
						return text;
					}
				}
			}
		}
		#endregion
	}
}
