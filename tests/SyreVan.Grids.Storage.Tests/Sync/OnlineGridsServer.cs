/*
 * Runs a small HTTP API on loopback with HttpListener and answers in XML from dictionaries held in
 * memory. The constructor finds a free port, starts listening and runs Serve in the background.
 * Serve takes each request and hands it to Answer, turning any exception into a 500 with an error
 * document. Answer first handles the routes that need no sign-in, then checks X-Username and the
 * base64 X-EncodedPassword against the stored member before matching the method and path segments.
 * Dispose closes the listener, which ends the Serve loop.
 */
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
    /// the modules' files, and the grid sets members share (anyone may list and download them), kept in memory. It can verify no licence, so it refuses every licence lease and
    /// activation, and a member's purchase receipt is empty (nothing bought).
    /// </summary>
    internal sealed class OnlineGridsServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Members are keyed by username ignoring case. Modules are keyed by "username/module key",
        /// and that key is case-sensitive.
        /// </summary>
        private readonly ConcurrentDictionary<string, XElement> _members = new ConcurrentDictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, XElement> _modules = new ConcurrentDictionary<string, XElement>();

        public OnlineGridsServer()
        {
            // Binding to port 0 lets the system pick a free port. The probe is then stopped so
            // that HttpListener can take the port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = $"http://127.0.0.1:{port}";
            // HttpListener prefixes must end with a slash.
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            // Serve is not awaited and runs until the listener closes.
            Task.Run(Serve);
        }

        public string Address { get; }

        /// <summary>The device each member last signed in from, by username.</summary>
        public ConcurrentDictionary<string, XElement> Devices { get; } = new ConcurrentDictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The grid sets shared online, by their id, and their files.</summary>
        public ConcurrentDictionary<int, XElement> Bundles { get; } = new ConcurrentDictionary<int, XElement>();

        /// <summary>
        /// Bundle files are kept by bundle id and served without sign-in at /gridbundlefiles/{id}.
        /// </summary>
        public ConcurrentDictionary<int, byte[]> BundleFiles { get; } = new ConcurrentDictionary<int, byte[]>();

        /// <summary>The files received, by their MD5.</summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        /// <summary>The category lists are answered once this has completed, all at once (a test holds them back).</summary>
        public Task CategoriesHeldUntil { get; set; } = Task.CompletedTask;

        public void Dispose() => _listener.Close();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once Dispose closes the listener, GetContextAsync throws, and returning here
                    // ends the loop.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                Action answer = () =>
                {
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception ex)
                    {
                        Reply(context, HttpStatusCode.InternalServerError, Error(ApiErrorCode.UnknownSystemError, ex.Message));
                    }
                };
                // Category requests wait for CategoriesHeldUntil on the thread pool, so the loop
                // keeps accepting other requests while they are held. Every other request is
                // answered inline, one at a time.
                if (context.Request.Url.AbsolutePath.TrimEnd('/') == "/gridbundlecategories")
                    _ = CategoriesHeldUntil.ContinueWith(_ => answer(), TaskScheduler.Default);
                else
                    answer();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            // The trailing slash is trimmed, so "/member/" matches "/member".
            var path = request.Url.AbsolutePath.TrimEnd('/');
            byte[] body;
            using (var input = new MemoryStream())
            {
                // The whole body is read before routing, because several routes parse it or hash
                // it.
                request.InputStream.CopyTo(input);
                body = input.ToArray();
            }

            // Registration needs no sign-in. The posted member replaces any stored one with the
            // same username, in any case, and is sent back as it was.
            if (request.HttpMethod == "POST" && path == "/member")
            {
                var member = XElement.Parse(Encoding.UTF8.GetString(body));
                _members[member.Element("Username").Value] = member;
                Reply(context, HttpStatusCode.OK, member);
                return;
            }

            // Distinct drops enum names that share a value. Each slug is the name lower-cased with
            // underscores removed, so a name like Some_Type would give sometype; Lorladex is the
            // exception.
            if (request.HttpMethod == "GET" && path == "/gridbundlecategories")
            {
                // One category of each kind (the program's own grid sets are in "grid3").
                Reply(context, HttpStatusCode.OK, new XElement("Categories", Enum.GetValues<CategoryType>().Distinct().Select(type => new XElement("Category",
                    new XElement("Slug", type == CategoryType.Lorladex ? "grid3" : type.ToString().Replace("_", string.Empty).ToLowerInvariant()), new XElement("Name", type.ToString()),
                    new XElement("ShowInSearch", true), new XElement("IsSystemCategory", false), new XElement("SymbolLibraries"),
                    new XElement("KnownCategory", string.Empty), new XElement("CategoryType", type)))));
                return;
            }
            if (request.HttpMethod == "GET" && path.StartsWith("/gridbundlefiles/"))
            {
                // Anyone may fetch a bundle file. An unknown or non-numeric id throws, and Serve
                // answers it with a 500.
                var bytes = BundleFiles[int.Parse(path.Substring("/gridbundlefiles/".Length))];
                context.Response.StatusCode = (int)HttpStatusCode.OK;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
                return;
            }

            // A request with no X-Username header is treated as an empty username.
            var username = request.Headers["X-Username"] ?? string.Empty;
            if (request.HttpMethod == "GET" && path == "/gridbundles")
            {
                // The member's own shared grid sets (the shared grid sets screen), else everyone's that match the search terms.
                var mine = request.QueryString["searchKey"] == "SharedScreen";
                var terms = request.QueryString["searchTerms"];
                Reply(context, HttpStatusCode.OK, new XElement("GridBundles", Bundles.Values
                    .Where(b => mine ? b.Element("AuthorSlug").Value == username : string.IsNullOrEmpty(terms) || b.Element("DisplayName").Value.Contains(terms, StringComparison.OrdinalIgnoreCase))));
                return;
            }

            // A missing password header decodes to an empty string. Text that is not valid base64
            // throws, which becomes a 500.
            var password = Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers["X-EncodedPassword"] ?? string.Empty));
            // Every route below needs a known member with the matching password; anything else
            // gets a 401 with LogonFailed.
            if (!_members.TryGetValue(username, out var signedIn) || signedIn.Element("Password").Value != password)
            {
                Reply(context, HttpStatusCode.Unauthorized, Error(ApiErrorCode.LogonFailed, "Unknown member or wrong password."));
                return;
            }

            // Segments are unescaped after splitting. For example,
            // /push/modules/Key%201/files/ab12 becomes push, modules, Key 1, files, ab12.
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            // The switch matches a tuple against list patterns. Here _ matches any single segment
            // and var captures one.
            switch (request.HttpMethod, parts)
            {
                case ("GET", ["member"]):
                    Reply(context, HttpStatusCode.OK, signedIn);
                    return;

                case ("POST", ["pull", "devices"]):
                    var device = XElement.Parse(Encoding.UTF8.GetString(body));
                    // The device takes its app and OS details from the request headers, and
                    // UpdatedAt is the current UTC time in ticks. It replaces the member's
                    // previous device.
                    device.Add(new XElement("AppName", request.Headers["X-Device-AppName"]), new XElement("AppVersion", request.Headers["X-Device-AppVersion"]),
                        new XElement("OsName", request.Headers["X-Device-OsName"]), new XElement("OsVersion", request.Headers["X-Device-OsVersion"]),
                        new XElement("UpdatedAt", DateTime.UtcNow.Ticks), new XElement("IsDeploymentCurrent", true));
                    Devices[username] = device;
                    Reply(context, HttpStatusCode.OK, device);
                    return;

                case ("POST", ["push", "modules"]):
                    var module = XElement.Parse(Encoding.UTF8.GetString(body));
                    // FolderName copies DisplayName and Licenced is set to false. Pushing again
                    // with the same key replaces the member's module.
                    module.Add(new XElement("FolderName", module.Element("DisplayName").Value), new XElement("Licenced", false));
                    _modules[username + "/" + module.Element("Key").Value] = module;
                    Reply(context, HttpStatusCode.OK, WithUploadState(module));
                    return;

                case ("POST", ["push", "modules", _, "files", var md5]):
                    // The last segment must be the lower-case hex MD5 of the body, so an
                    // upper-case hash fails. The module segment is ignored, and files are stored
                    // by hash for all members.
                    if (Convert.ToHexString(MD5.HashData(body)).ToLowerInvariant() != md5)
                    {
                        Reply(context, HttpStatusCode.BadRequest, Error(ApiErrorCode.FileHashMismatch, "The file does not match its hash."));
                        return;
                    }
                    Files[md5] = body;
                    Reply(context, HttpStatusCode.OK, null);
                    return;

                case ("GET", ["pull", "devices", _, "modules"]):
                    // Lists all of the member's modules whatever device id is in the path, each
                    // with the current upload state of its files.
                    Reply(context, HttpStatusCode.OK, new XElement("Modules", _modules.Where(m => m.Key.StartsWith(username + "/")).Select(m => WithUploadState(m.Value))));
                    return;

                case ("POST", ["gridbundles"]):
                    var (data, fileName, file) = ReadGridBundleUpload(request.ContentType, body);
                    // Ids follow the number of bundles, so uploads are numbered 1, 2, 3 and so on
                    // in order.
                    var id = Bundles.Count + 1;
                    BundleFiles[id] = file;
                    // The display name is the uploaded file's name without its extension, and the
                    // Description is copied from the data part. The file URL points back at this
                    // server.
                    Bundles[id] = new XElement("GridBundle", new XElement("Id", id), new XElement("DisplayName", Path.GetFileNameWithoutExtension(fileName)),
                        new XElement("AuthorName", signedIn.Element("DisplayName").Value), new XElement("AuthorSlug", username), data.Element("Description"),
                        new XElement("Locale", "en-GB"), new XElement("Format", GridBundleFormat.Json), new XElement("BackgroundColor", string.Empty),
                        new XElement("File", new XElement("Url", $"{Address}/gridbundlefiles/{id}"), new XElement("Size", file.Length)),
                        new XElement("Thumbnails"), new XElement("Categories"), new XElement("Licences"));
                    Reply(context, HttpStatusCode.OK, Bundles[id]);
                    return;

                case ("PUT", ["member", "licences", "lease"]):
                    // A lease always succeeds, but with an empty receipt.
                    Reply(context, HttpStatusCode.OK, new XElement("PurchaseReceipt", new XElement("Status", "Empty"), new XElement("Text", string.Empty)));
                    return;

                // Device and member licence activations are both refused with 403.
                case ("POST", ["devices", _, "licences"]):
                case ("POST", ["member", "licences"]):
                    Reply(context, HttpStatusCode.Forbidden, Error(ApiErrorCode.MemberLicenceNotActivated, "No licence can be verified by this service."));
                    return;

                default:
                    Reply(context, HttpStatusCode.NotFound, Error(ApiErrorCode.UnknownSystemError, "No such resource."));
                    return;
            }
        }

        /// <summary>A shared grid set's upload (multipart form): its details (the "data" part) and its file.</summary>
        private static (XElement Data, string FileName, byte[] File) ReadGridBundleUpload(string contentType, byte[] body)
        {
            // The boundary is the text after "boundary=" in the Content-Type, with quotes removed
            // and the two leading dashes added that open each part in the body.
            var boundary = Encoding.ASCII.GetBytes("--" + contentType.Split("boundary=")[1].Trim('"'));
            var parts = new List<(string Headers, byte[] Content)>();
            // Each part runs from the end of one boundary to the start of the next. Its headers
            // end at the first blank line, and its content stops before the CRLF ahead of the next
            // boundary, hence next - 2. For the body "--b\r\nH\r\n\r\nX\r\n--b--", the content is
            // X, and the closing boundary begins no further part.
            int start = IndexOf(body, boundary, 0) + boundary.Length;
            for (int next; (next = IndexOf(body, boundary, start)) >= 0; start = next + boundary.Length)
            {
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                parts.Add((Encoding.UTF8.GetString(body, start, headersEnd - start), body[(headersEnd + 4)..(next - 2)]));
            }
            // There must be exactly one part whose headers contain name=data as written and
            // exactly one with a filename, or Single throws and the request gets a 500.
            var data = parts.Single(p => p.Headers.Contains("name=data"));
            var file = parts.Single(p => p.Headers.Contains("filename="));
            // The file name runs from after "filename=" to the first semicolon or line break, with
            // quotes trimmed.
            var fileName = file.Headers.Split("filename=")[1].Split(';', '\r', '\n')[0].Trim('"');
            return (XElement.Parse(Encoding.UTF8.GetString(data.Content)), fileName, file.Content);
        }

        private static int IndexOf(byte[] data, byte[] value, int start)
        {
            // A plain forward byte search that returns the first match at or after start, or -1
            // when the value does not fit or is not found.
            for (int i = start; i <= data.Length - value.Length; i++)
            {
                if (data.AsSpan(i, value.Length).SequenceEqual(value))
                    return i;
            }
            return -1;
        }

        private XElement WithUploadState(XElement module)
        {
            // The module is copied so the Uploaded flags are not saved into the stored module.
            // Each reply shows which hashes are in Files at that moment.
            var copy = new XElement(module);
            foreach (var file in copy.Element("Files").Elements())
            {
                var md5 = file.Element("MD5").Value;
                file.Add(new XElement("Uploaded", Files.ContainsKey(md5)));
            }
            return copy;
        }

        /// <summary>
        /// Both the user and the system message carry the same text.
        /// </summary>
        private static XElement Error(ApiErrorCode code, string message) =>
            new XElement("Errors", new XElement("Error", new XElement("ErrorCode", code), new XElement("UserErrorMessage", message), new XElement("SystemErrorMessage", message)));

        private static void Reply(HttpListenerContext context, HttpStatusCode status, XElement content)
        {
            // A null content gives an empty body, though the content type is still set to
            // text/xml.
            var bytes = content == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(content.ToString());
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "text/xml";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }
}
