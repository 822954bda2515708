// Stands in for the missing parts of the Unity.IO.Compression port (GZipStream, DeflateInput,
// OutputBuffer): GZipStream hands on to System.IO.Compression.GZipStream.
namespace Unity.IO.Compression
{
    using System.IO;

    /// <summary>
    /// GZip (RFC 1952) compression or decompression over another stream. Disposing it writes the
    /// last block and the footer, and closes the inner stream.
    /// </summary>
    public class GZipStream : Stream
    {
        private readonly System.IO.Compression.GZipStream m_pStream;

        public GZipStream(Stream stream, CompressionMode mode)
        {
            m_pStream = new System.IO.Compression.GZipStream(stream,
                mode == CompressionMode.Compress ? System.IO.Compression.CompressionMode.Compress : System.IO.Compression.CompressionMode.Decompress);
        }

        public override bool CanRead { get { return m_pStream.CanRead; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return m_pStream.CanWrite; } }
        public override long Length { get { throw new System.NotSupportedException(); } }
        public override long Position
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        public override void Flush()
        {
            m_pStream.Flush();
        }

        public override int Read(byte[] array, int offset, int count)
        {
            return m_pStream.Read(array, offset, count);
        }

        public override void Write(byte[] array, int offset, int count)
        {
            m_pStream.Write(array, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_pStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
