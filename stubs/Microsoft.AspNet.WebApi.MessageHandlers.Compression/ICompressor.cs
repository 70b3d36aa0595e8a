// Stand-in for the Web API compression handler's compressor contract, written from the repo's callers (018 Session).
using System.IO;

namespace Microsoft.AspNet.WebApi.MessageHandlers.Compression.Interfaces
{
    /// <summary>
    /// Compresses and decompresses content for one HTTP content encoding.
    /// </summary>
    public interface ICompressor
    {
        /// <summary>
        /// The Content-Encoding name this compressor handles, e.g. "gzip".
        /// </summary>
        string EncodingType { get; }

        void Compress(Stream source, Stream destination);

        void Decompress(Stream source, Stream destination);
    }
}
