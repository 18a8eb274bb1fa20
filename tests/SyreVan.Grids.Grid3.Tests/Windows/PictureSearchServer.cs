/*
 * Runs a small HTTP server on a free loopback port that answers picture searches from an in-memory
 * set of named PNGs, so picture tests can search the web without reaching the network. The
 * constructor picks the port, starts the listener, points the program at it through the
 * environment variable and starts ServeAsync on a pool thread. ServeAsync answers requests one at
 * a time until Dispose clears the variable and closes the listener, which ends the loop. Searches
 * records each query string as it arrives so a test can check what the program asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    /// <summary>
    /// Stands in for the web picture search service on this machine (loopback): it holds named pictures, answers an
    /// image search with those whose name holds the search words (as the service's JSON), and serves each picture.
    /// The program is pointed at it by SYREVAN_PICTURE_SEARCH_HOST while it runs.
    /// </summary>
    internal sealed class PictureSearchServer : IDisposable
    {
        /// <summary>
        /// Requests are served from this listener, and closing it in Dispose is what stops
        /// ServeAsync.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Picture name to PNG bytes. The name is both what a search matches against and the path
        /// under /pictures/ that serves the bytes.
        /// </summary>
        private readonly Dictionary<string, byte[]> _pictures;

        public PictureSearchServer(Dictionary<string, byte[]> pictures)
        {
            _pictures = pictures;
            // Binding to port 0 makes the system choose a free port. Its number is read back and
            // the probe is stopped, so that the HttpListener can take that port instead.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            // HttpListener prefixes must end in a slash, and Address has none, so one is added
            // here only.
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            // The variable is set only after the listener has started, so the first request from
            // the program already finds someone listening.
            Environment.SetEnvironmentVariable("SYREVAN_PICTURE_SEARCH_HOST", Address);
            _ = Task.Run(ServeAsync);
        }

        public string Address { get; }

        /// <summary>
        /// Raw q values in arrival order. An entry is null when a search came without q. ServeAsync
        /// adds to the list on its own thread, so writes are locked on the list itself.
        /// </summary>
        public List<string> Searches { get; } = new List<string>();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once Dispose has closed the listener, this await throws. The filter below
                    // swallows only that case and lets other failures surface.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                var path = context.Request.Url!.AbsolutePath;
                byte[] body;
                if (path == "/v7.0/images/search")
                {
                    // A picture matches when its name contains every word, ignoring case. With q
                    // "apple", "red apple" matches and "green pear" does not. An empty or missing
                    // q leaves no words, so All is true and every picture is returned.
                    var words = (context.Request.QueryString["q"] ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    lock (Searches)
                        Searches.Add(context.Request.QueryString["q"]);
                    var found = _pictures.Keys.Where(name => words.All(w => name.Contains(w, StringComparison.OrdinalIgnoreCase)));
                    // Both URLs of a result point back at this server under /pictures/ with the
                    // name escaped, so "red apple" is served from /pictures/red%20apple.
                    body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                    {
                        _type = "Images",
                        value = found.Select(name => new { name, thumbnailUrl = $"{Address}/pictures/{Uri.EscapeDataString(name)}", contentUrl = $"{Address}/pictures/{Uri.EscapeDataString(name)}", encodingFormat = "png" }),
                    }));
                    context.Response.ContentType = "application/json";
                }
                else if (path.StartsWith("/pictures/") && _pictures.TryGetValue(Uri.UnescapeDataString(path.Substring("/pictures/".Length)), out var picture))
                {
                    body = picture;
                    context.Response.ContentType = "image/png";
                }
                else
                {
                    // Unknown paths, and picture names not in the dictionary, get 404 with an
                    // empty body.
                    context.Response.StatusCode = 404;
                    body = Array.Empty<byte>();
                }
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SYREVAN_PICTURE_SEARCH_HOST", null);
            _listener.Close();
        }

        /// <summary>A small PNG picture of the colour given.</summary>
        public static byte[] Png(byte red, byte green, byte blue)
        {
            // A 4×4 bitmap filled with one colour. Different colours give different PNG bytes, so
            // a test can tell by comparing bytes which picture reached a cell.
            using var bitmap = new SkiaSharp.SKBitmap(4, 4);
            bitmap.Erase(new SkiaSharp.SKColor(red, green, blue));
            using var image = SkiaSharp.SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            return data.ToArray();
        }
    }
}
