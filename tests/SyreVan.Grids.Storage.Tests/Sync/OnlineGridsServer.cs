using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Storage.Tests.Sync
{
    /// <summary>
    /// Stands in for the Online Grids service on this machine (loopback): members, their devices' modules and
    /// the modules' files, kept in memory. It can verify no licence, so it refuses every licence lease and
    /// activation, and a member's purchase receipt is empty (nothing bought).
    /// </summary>
    internal sealed class OnlineGridsServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, XElement> _members = new ConcurrentDictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, XElement> _modules = new ConcurrentDictionary<string, XElement>();

        public OnlineGridsServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public string Address { get; }

        /// <summary>The device each member last signed in from, by username.</summary>
        public ConcurrentDictionary<string, XElement> Devices { get; } = new ConcurrentDictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The files received, by their MD5.</summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        public void Dispose() => _listener.Close();

        private async Task Serve()
        {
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

                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Reply(context, HttpStatusCode.InternalServerError, Error(ApiErrorCode.UnknownSystemError, ex.Message));
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            byte[] body;
            using (var input = new MemoryStream())
            {
                request.InputStream.CopyTo(input);
                body = input.ToArray();
            }

            if (request.HttpMethod == "POST" && path == "/member")
            {
                var member = XElement.Parse(Encoding.UTF8.GetString(body));
                _members[member.Element("Username").Value] = member;
                Reply(context, HttpStatusCode.OK, member);
                return;
            }

            var username = request.Headers["X-Username"] ?? string.Empty;
            var password = Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers["X-EncodedPassword"] ?? string.Empty));
            if (!_members.TryGetValue(username, out var signedIn) || signedIn.Element("Password").Value != password)
            {
                Reply(context, HttpStatusCode.Unauthorized, Error(ApiErrorCode.LogonFailed, "Unknown member or wrong password."));
                return;
            }

            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            switch (request.HttpMethod, parts)
            {
                case ("GET", ["member"]):
                    Reply(context, HttpStatusCode.OK, signedIn);
                    return;

                case ("POST", ["pull", "devices"]):
                    var device = XElement.Parse(Encoding.UTF8.GetString(body));
                    device.Add(new XElement("AppName", request.Headers["X-Device-AppName"]), new XElement("AppVersion", request.Headers["X-Device-AppVersion"]),
                        new XElement("OsName", request.Headers["X-Device-OsName"]), new XElement("OsVersion", request.Headers["X-Device-OsVersion"]),
                        new XElement("UpdatedAt", DateTime.UtcNow.Ticks), new XElement("IsDeploymentCurrent", true));
                    Devices[username] = device;
                    Reply(context, HttpStatusCode.OK, device);
                    return;

                case ("POST", ["push", "modules"]):
                    var module = XElement.Parse(Encoding.UTF8.GetString(body));
                    module.Add(new XElement("FolderName", module.Element("DisplayName").Value), new XElement("Licenced", false));
                    _modules[username + "/" + module.Element("Key").Value] = module;
                    Reply(context, HttpStatusCode.OK, WithUploadState(module));
                    return;

                case ("POST", ["push", "modules", _, "files", var md5]):
                    if (Convert.ToHexString(MD5.HashData(body)).ToLowerInvariant() != md5)
                    {
                        Reply(context, HttpStatusCode.BadRequest, Error(ApiErrorCode.FileHashMismatch, "The file does not match its hash."));
                        return;
                    }
                    Files[md5] = body;
                    Reply(context, HttpStatusCode.OK, null);
                    return;

                case ("GET", ["pull", "devices", _, "modules"]):
                    Reply(context, HttpStatusCode.OK, new XElement("Modules", _modules.Where(m => m.Key.StartsWith(username + "/")).Select(m => WithUploadState(m.Value))));
                    return;

                case ("PUT", ["member", "licences", "lease"]):
                    Reply(context, HttpStatusCode.OK, new XElement("PurchaseReceipt", new XElement("Status", "Empty"), new XElement("Text", string.Empty)));
                    return;

                case ("POST", ["devices", _, "licences"]):
                case ("POST", ["member", "licences"]):
                    Reply(context, HttpStatusCode.Forbidden, Error(ApiErrorCode.MemberLicenceNotActivated, "No licence can be verified by this service."));
                    return;

                default:
                    Reply(context, HttpStatusCode.NotFound, Error(ApiErrorCode.UnknownSystemError, "No such resource."));
                    return;
            }
        }

        private XElement WithUploadState(XElement module)
        {
            var copy = new XElement(module);
            foreach (var file in copy.Element("Files").Elements())
            {
                var md5 = file.Element("MD5").Value;
                file.Add(new XElement("Uploaded", Files.ContainsKey(md5)));
            }
            return copy;
        }

        private static XElement Error(ApiErrorCode code, string message) =>
            new XElement("Errors", new XElement("Error", new XElement("ErrorCode", code), new XElement("UserErrorMessage", message), new XElement("SystemErrorMessage", message)));

        private static void Reply(HttpListenerContext context, HttpStatusCode status, XElement content)
        {
            var bytes = content == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(content.ToString());
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "text/xml";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }
}
