using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TonicStandard.Tests
{
    /// <summary>
    /// Stands in for the MelmeDex voice server on 127.0.0.1: it knows no SDK key and no account, so
    /// its key and credential checks answer {"ok":false}, as the vendor's do for an unknown key or a
    /// wrong password. It keeps each request (path and form fields), and points
    /// MelmeDexVoiceManager.ServerAddress at itself while it runs.
    /// </summary>
    public sealed class RefusingVoiceServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _previousAddress = MelmeDexVoiceManager.ServerAddress;

        public RefusingVoiceServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            MelmeDexVoiceManager.ServerAddress = $"http://127.0.0.1:{port}";
            _ = Task.Run(ServeAsync);
        }

        public List<(string Path, string Form)> Requests { get; } = new List<(string, string)>();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                var path = context.Request.Url!.AbsolutePath;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    var form = WebUtility.UrlDecode(await reader.ReadToEndAsync());
                    lock (Requests)
                        Requests.Add((path, form));
                }
                var checks = path == "/api/sdkCheck" || path == "/helo";
                context.Response.StatusCode = checks ? 200 : 404;
                var body = Encoding.UTF8.GetBytes(checks ? "{\"ok\":false}" : "");
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            MelmeDexVoiceManager.ServerAddress = _previousAddress;
            _listener.Close();
        }
    }
}
