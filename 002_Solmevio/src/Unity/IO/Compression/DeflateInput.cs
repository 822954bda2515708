// Stands in for the missing parts of the Unity.IO.Compression port: the window of input bytes
// an encoder reads from.
namespace Unity.IO.Compression
{
    /// <summary>
    /// Count bytes of Buffer starting at StartIndex that are still to be encoded.
    /// </summary>
    internal class DeflateInput
    {
        public byte[] Buffer { get; set; }

        public int StartIndex { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Marks n bytes at the start as encoded.
        /// </summary>
        public void ConsumeBytes(int n)
        {
            this.StartIndex += n;
            this.Count -= n;
        }
    }
}
