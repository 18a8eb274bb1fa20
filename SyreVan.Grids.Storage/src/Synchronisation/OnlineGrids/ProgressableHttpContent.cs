/*
 * Streams an upload body in 4096-byte chunks while reporting progress as a percentage. HttpClient
 * asks TryComputeLength for the Content-Length and then calls SerializeToStreamAsync. That copies
 * from the source stream's current position and reports 0 first, then a running percentage for
 * each chunk, then 100.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class ProgressableHttpContent : HttpContent
    {
        private const int DefaultBufferSize = 4096;

        private readonly Stream _content;
        private readonly IProgress<int> _progress;
        private readonly int _bufferSize;

        public ProgressableHttpContent(Stream content, IProgress<int> progress)
        {
            _content = content;
            _progress = progress;
            _bufferSize = DefaultBufferSize;
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return Task.Run(() =>
            {
                var buffer = new byte[_bufferSize];
                var size = _content.Length;
                var totalUploaded = 0;
                _progress.Report(0);
                while (true)
                {
                    var length = _content.Read(buffer, 0, buffer.Length);
                    if (length <= 0) break;

                    totalUploaded += length;
                    // Progress is reported before each chunk is written. With a 10000-byte source,
                    // the first 4096-byte read gives 4096/10000*100 = 40.96, which is truncated to
                    // 40. An empty source leaves the loop on its first read, so the division never
                    // runs.
                    _progress.Report(Math.Min(100, (int)(((float)totalUploaded / size) * 100f)));
                    stream.Write(buffer, 0, length);                    
                }
                _progress.Report(100);
            });
        }

        /// <summary>
        /// The source's Length must be readable, so the stream has to support seeking.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = _content.Length;
            return true;
        }
    }
}
