/*
 * Writes a deflate stored block. It emits a 3-bit header with the final flag and block type 00,
 * pads to a byte boundary, writes the 16-bit length and its one's complement, then copies up to
 * 65531 raw input bytes.
 */
namespace Unity.IO.Compression
{
    using System;

    internal class CopyEncoder
    {
        private const int PaddingSize = 5;
        private const int MaxUncompressedBlockSize = 0x10000;

        public void GetBlock(DeflateInput input, OutputBuffer output, bool isFinal)
        {
            int len = 0;
            if (input != null)
            {
                // Caps the copy at what fits after reserving 5 bytes for the header and length
                // fields. Null input writes an empty block with length 0.
                len = Math.Min(input.Count, (output.FreeBytes - 5) - output.BitsInBuffer);
                if (len > 0xfffb)
                {
                    len = 0xfffb;
                }
            }
            if (isFinal)
            {
                output.WriteBits(3, 1);
            }
            else
            {
                output.WriteBits(3, 0);
            }
            output.FlushBits();
            this.WriteLenNLen((ushort) len, output);
            if ((input != null) && (len > 0))
            {
                output.WriteBytes(input.Buffer, input.StartIndex, len);
                input.ConsumeBytes(len);
            }
        }

        private void WriteLenNLen(ushort len, OutputBuffer output)
        {
            output.WriteUInt16(len);
            // Example: len 10 gives LEN 0x000A and NLEN 0xFFF5, which a decoder checks against
            // each other.
            ushort data = (ushort) ~len;
            output.WriteUInt16(data);
        }
    }
}
