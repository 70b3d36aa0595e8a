// Stand-in for the Web API client compression handler, written from the repo's callers (018 Session).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.WebApi.MessageHandlers.Compression.Interfaces;

namespace Microsoft.AspNet.WebApi.MessageHandlers.Compression
{
    /// <summary>
    /// Sends request bodies larger than the threshold compressed with the first compressor, and
    /// decompresses responses whose Content-Encoding one of the compressors handles.
    /// </summary>
    public class ClientCompressionHandler : DelegatingHandler
    {
        private readonly int _threshold;
        private readonly ICompressor[] _compressors;

        public ClientCompressionHandler(int threshold, params ICompressor[] compressors)
            : base(new HttpClientHandler())
        {
            _threshold = threshold;
            _compressors = compressors;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Content != null && _compressors.Length > 0)
            {
                byte[] body = await request.Content.ReadAsByteArrayAsync();
                if (body.Length > _threshold)
                {
                    ICompressor compressor = _compressors[0];
                    var compressed = new MemoryStream();
                    compressor.Compress(new MemoryStream(body), compressed);
                    request.Content = CopyHeaders(request.Content, new ByteArrayContent(compressed.ToArray()));
                    request.Content.Headers.ContentEncoding.Add(compressor.EncodingType);
                }
            }

            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
            if (response.Content != null)
            {
                string encoding = response.Content.Headers.ContentEncoding.FirstOrDefault();
                ICompressor compressor = _compressors.FirstOrDefault(c => string.Equals(c.EncodingType, encoding, StringComparison.OrdinalIgnoreCase));
                if (compressor != null)
                {
                    var decompressed = new MemoryStream();
                    compressor.Decompress(await response.Content.ReadAsStreamAsync(), decompressed);
                    response.Content = CopyHeaders(response.Content, new ByteArrayContent(decompressed.ToArray()));
                }
            }

            return response;
        }

        /// <summary>
        /// Gives the new content the old one's headers, except those that describe the old bytes.
        /// </summary>
        private static HttpContent CopyHeaders(HttpContent source, HttpContent target)
        {
            foreach (var header in source.Headers.Where(h => h.Key != "Content-Length" && h.Key != "Content-Encoding"))
            {
                target.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return target;
        }
    }
}
