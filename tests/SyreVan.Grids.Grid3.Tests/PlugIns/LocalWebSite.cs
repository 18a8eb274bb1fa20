/*
 * Serves a fixed set of HTML pages over HTTP on the loopback address. The constructor picks a free
 * port, starts the listener and leaves ServeAsync running in the background. ServeAsync answers
 * each request from the page dictionary until Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Web pages of the test's own, served on this computer (loopback only); any other address is not found.</summary>
    public sealed class LocalWebSite : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _pages;

        /// <summary>
        /// Page keys are paths without the leading slash, e.g. a request for /index.html looks up
        /// "index.html"; the dictionary is kept by reference, so entries added to it later are
        /// served too.
        /// </summary>
        public LocalWebSite(Dictionary<string, string> pages)
        {
            _pages = pages;
            // Starting a TcpListener on port 0 lets the system pick a free port, which is read and
            // released for the HttpListener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            _ = Task.Run(ServeAsync);
        }

        public string Root { get; }

        private async Task ServeAsync()
        {
            // Closing the listener makes GetContextAsync throw, and the catch below then ends the
            // loop.
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // AbsolutePath leaves out any query string, so a query does not change which page
                // is found; an unknown path gets status 404 and the text "Not found".
                var found = _pages.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out var html);
                var body = Encoding.UTF8.GetBytes(found ? html : "Not found");
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
