// Stand-in for the Web API compression handler's gzip and deflate compressors, written from the repo's callers (018 Session).
using System.IO;
using System.IO.Compression;
using Microsoft.AspNet.WebApi.MessageHandlers.Compression.Interfaces;

namespace Microsoft.AspNet.WebApi.MessageHandlers.Compression.Compressors
{
    /// <summary>
    /// The "gzip" content encoding.
    /// </summary>
    public class GZipCompressor : ICompressor
    {
        public string EncodingType
        {
            get { return "gzip"; }
        }

        public void Compress(Stream source, Stream destination)
        {
            using (var gzip = new GZipStream(destination, CompressionMode.Compress, true))
            {
                source.CopyTo(gzip);
            }
        }

        public void Decompress(Stream source, Stream destination)
        {
            using (var gzip = new GZipStream(source, CompressionMode.Decompress, true))
            {
                gzip.CopyTo(destination);
            }
        }
    }

    /// <summary>
    /// The "deflate" content encoding.
    /// </summary>
    public class DeflateCompressor : ICompressor
    {
        public string EncodingType
        {
            get { return "deflate"; }
        }

        public void Compress(Stream source, Stream destination)
        {
            using (var deflate = new DeflateStream(destination, CompressionMode.Compress, true))
            {
                source.CopyTo(deflate);
            }
        }

        public void Decompress(Stream source, Stream destination)
        {
            using (var deflate = new DeflateStream(source, CompressionMode.Decompress, true))
            {
                deflate.CopyTo(destination);
            }
        }
    }
}
