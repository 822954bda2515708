// Stands in for the missing parts of the Unity.IO.Compression port: the bit writer the deflate
// encoders write blocks into.
namespace Unity.IO.Compression
{
    using System;

    /// <summary>
    /// Writes bits least significant first (as deflate does) and whole bytes into a byte array.
    /// </summary>
    internal class OutputBuffer
    {
        private readonly byte[] byteBuffer;
        private int pos;
        private uint bitBuf;
        private int bitCount;

        public OutputBuffer(byte[] output)
        {
            this.byteBuffer = output;
        }

        public int FreeBytes
        {
            get { return this.byteBuffer.Length - this.pos; }
        }

        /// <summary>
        /// Bytes that the pending bits will take once flushed.
        /// </summary>
        public int BitsInBuffer
        {
            get { return (this.bitCount + 7) / 8; }
        }

        /// <summary>
        /// Writes the low n bits of bits.
        /// </summary>
        public void WriteBits(int n, uint bits)
        {
            this.bitBuf |= (bits & ((1u << n) - 1)) << this.bitCount;
            this.bitCount += n;
            while (this.bitCount >= 8)
            {
                this.byteBuffer[this.pos++] = (byte)this.bitBuf;
                this.bitBuf >>= 8;
                this.bitCount -= 8;
            }
        }

        /// <summary>
        /// Pads the pending bits with zeros to a whole byte and writes it.
        /// </summary>
        public void FlushBits()
        {
            if (this.bitCount > 0)
            {
                this.WriteBits(8 - this.bitCount, 0);
            }
        }

        /// <summary>
        /// Writes a 16-bit value, low byte first, after the pending bits.
        /// </summary>
        public void WriteUInt16(ushort value)
        {
            this.WriteBits(16, value);
        }

        /// <summary>
        /// Copies bytes; the pending bits are flushed first so the bytes start on a byte boundary.
        /// </summary>
        public void WriteBytes(byte[] byteArray, int offset, int count)
        {
            this.FlushBits();
            Array.Copy(byteArray, offset, this.byteBuffer, this.pos, count);
            this.pos += count;
        }
    }
}
