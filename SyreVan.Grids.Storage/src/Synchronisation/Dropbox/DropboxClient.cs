/*
 * Stands in for the Dropbox service, a server that can't be had here. The program's client calls the
 * service's files API; this one does the same work on a local folder that plays the user's Dropbox
 * (RemoteFolder, set by the SYREVAN_DROPBOX_FOLDER environment variable): listings and the changes since
 * the last listing, waiting for changes, chunked upload sessions committed against a parent revision (an
 * upload that conflicts with a newer file is kept beside it as a conflicted copy), downloads of the current
 * revision, renames and deletes. A file's revision is derived from its path and content, and its content
 * hash is Dropbox's (DropboxHasher). Any access token opens the one account; a call without one is refused
 * as unauthorised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dropbox.Api;
using Dropbox.Api.Files;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    /// <summary>
    /// Each instance holds its own view of the shared folder: the revision cache, the last listing
    /// handed out, and the entries it has written since then. Two clients on the same folder
    /// therefore track changes independently. The user-based constructor reads settings from the
    /// user's accounts; the other constructor uses fixed settings.
    /// </summary>
    public class DropboxClient : IDropboxClient
    {
        /// <summary>
        /// Each Start or Continue call appends at most 4,194,304 bytes read from the stream.
        /// </summary>
        private const int ChunkSize = 4 * 1024 * 1024;
        /// <summary>
        /// Upload session files live in this folder under RemoteFolder. IsListed keeps it out of
        /// folder entries and listings.
        /// </summary>
        private const string UploadSessionsFolderName = ".uploads";
        /// <summary>
        /// GetPendingChanges checks every 250 ms for up to 30 s, which is about 120 checks.
        /// </summary>
        private static readonly TimeSpan LongpollTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);

        private readonly UserViewModelBase _user;
        private readonly Action _unauthorizedNotification;
        /// <summary>
        /// Guards _cursor, _writtenSinceCursor and _cursorNumber, as well as the moves made by
        /// commits and renames. _revisions has its own lock in GetMetadata.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Keyed by local path. A cached entry is reused while the file's UTC write time and size
        /// still match; otherwise the file is hashed again.
        /// </summary>
        private readonly Dictionary<string, (DateTime Modified, long Size, string Rev, string ContentHash)> _revisions = new Dictionary<string, (DateTime, long, string, string)>();
        /// <summary>
        /// The last listing returned by GetDelta, keyed by lower-case path. It is null until the
        /// first delta, which makes GetPendingChanges report changes at once.
        /// </summary>
        private Dictionary<string, Metadata> _cursor;
        /// <summary>
        /// Entries this client wrote since the last delta. They let GetDelta report an entry that
        /// was created and removed between two listings, and they wake GetPendingChanges.
        /// </summary>
        private readonly Dictionary<string, Metadata> _writtenSinceCursor = new Dictionary<string, Metadata>();
        /// <summary>
        /// Incremented by each GetDelta and returned as the cursor text "1", "2" and so on.
        /// </summary>
        private int _cursorNumber;

        public DropboxClient(UserViewModelBase user, Action unauthorizedNotification = null)
        {
            _user = user;
            _unauthorizedNotification = unauthorizedNotification;
        }

        /// <summary>A client over given settings (an account being signed in, before it belongs to a user).</summary>
        public DropboxClient(DropboxSettings settings, Action unauthorizedNotification = null)
        {
            _settings = settings;
            _unauthorizedNotification = unauthorizedNotification;
        }

        private readonly DropboxSettings _settings;

        /// <summary>
        /// Static, so every client shares it, and it is read on each path conversion; changing it
        /// redirects all later calls.
        /// </summary>
        public static string RemoteFolder { get; set; } =
            Environment.GetEnvironmentVariable("SYREVAN_DROPBOX_FOLDER") ?? Path.Combine(Path.GetTempPath(), "SyreVan Dropbox");

        /// <summary>
        /// Given settings take precedence. Otherwise the settings are read from the user on each
        /// access, so later changes to the user's accounts are picked up.
        /// </summary>
        private DropboxSettings Settings => _settings ?? _user.Accounts.DropboxSettings;

        public Task ApplyToken(string token) => Task.Run(() =>
        {
            // A null or empty token throws here, before any settings change.
            Authorize(token);
            Settings.AuthTokenTimestamp = DateTime.UtcNow;
            Settings.SetCredentials(null, null, token);
        });

        public Task CheckConnection() => Task.Run(() =>
        {
            try
            {
                // The exception filter resets the credentials and notifies as a side effect, then
                // returns true so that an unauthorised failure is swallowed. Any other exception
                // still faults the task.
                Authorize(Settings.OAuth2TokenForSync);
            }
            catch (Exception ex) when (ResetCredentialsIfUnauthorized(ex))
            {
            }
        });

        public async Task<bool> CheckForExistingFiles(string accessToken)
        {
            return await GetCountExistingFiles(accessToken) > 0;
        }

        /// <summary>
        /// A null path counts from the root. A missing folder gives 0 rather than an error.
        /// gridSetsOnly counts grid set files; otherwise the count covers files that pass
        /// IsSynchronisedFile.
        /// </summary>
        public Task<int> GetCountExistingFiles(string accessToken, string path = null, bool gridSetsOnly = false) => Task.Run(() =>
        {
            Authorize(accessToken);
            var folder = ToLocalPath(path);
            if (!Directory.Exists(folder))
                return 0;

            return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                .Select(ToDropboxPath)
                .Count(p => gridSetsOnly ? GridSet.IsGridSetFileName(p) : IsSynchronisedFile(p));
        });

        public Task DeleteExistingFiles(string accessToken) => Task.Run(() =>
        {
            Authorize(accessToken);
            // ToList fixes the set of files before any are deleted. Only synchronised files go;
            // folders and other files stay.
            foreach (var file in Directory.EnumerateFiles(RemoteFolder, "*", SearchOption.AllDirectories).Where(f => IsSynchronisedFile(ToDropboxPath(f))).ToList())
            {
                File.Delete(file);
            }
        });

        /// <summary>
        /// Removes every top-level folder recursively, including the upload sessions, and every
        /// top-level file. The folder itself remains. The token passed to Task.Run only prevents a
        /// start that has not yet happened.
        /// </summary>
        public Task DeleteAll(CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2Token);
            foreach (var folder in Directory.EnumerateDirectories(RemoteFolder))
            {
                Directory.Delete(folder, true);
            }
            foreach (var file in Directory.EnumerateFiles(RemoteFolder))
            {
                File.Delete(file);
            }
        }, cancellationToken);

        /// <summary>Ends this device's use of the token: it is given up and the user's Dropbox credentials are cleared.</summary>
        public Task DisableAccessToken() => Task.Run(() =>
        {
            // Uses OAuth2Token rather than the sync token; the credentials are reset only if it
            // passes.
            Authorize(Settings.OAuth2Token);
            Settings.ResetCredentials();
        });

        /// <summary>
        /// Lists only the direct children, in ordinal order, with no cursor and nothing more to
        /// fetch. A missing folder gives an empty list.
        /// </summary>
        public Task<ListFolderResult> GetFolderEntries(string accessToken, string path = null) => Task.Run(() =>
        {
            Authorize(accessToken);
            var folder = ToLocalPath(path);
            var entries = Directory.Exists(folder)
                ? Directory.EnumerateFileSystemEntries(folder).Where(IsListed).OrderBy(e => e, StringComparer.Ordinal).Select(GetMetadata).ToList()
                : new List<Metadata>();
            return new ListFolderResult(entries, null, false);
        });

        /// <summary>
        /// The entries changed since the last call (all of them the first time): new and changed files and
        /// folders, and deleted entries for those that are gone.
        /// </summary>
        public Task<ListFolderResult> GetDelta(CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            lock (_lock)
            {
                var listing = GetListing();
                var previous = _cursor ?? new Dictionary<string, Metadata>();
                // New paths, and files whose revision differs, are reported. Folders have a null
                // revision, so an unchanged folder is not repeated. Entries in the previous
                // listing or written since then that are gone now become one DeletedMetadata per
                // path, because of the grouping. On the first call, previous is empty, so every
                // entry is returned.
                var entries = listing.Values
                    .Where(e => !previous.TryGetValue(e.PathLower, out var before) || GetRev(before) != GetRev(e))
                    .Concat(previous.Values.Concat(_writtenSinceCursor.Values).Where(e => !listing.ContainsKey(e.PathLower))
                        .GroupBy(e => e.PathLower).Select(g => (Metadata)new DeletedMetadata(g.First().Name, g.Key, g.First().PathDisplay)))
                    .ToList();
                // Replacing the cursor and clearing the written entries means each change and
                // deletion is reported once.
                _cursor = listing;
                _writtenSinceCursor.Clear();
                return new ListFolderResult(entries, (++_cursorNumber).ToString(), false);
            }
        }, cancellationToken);

        /// <summary>Waits until the folder differs from the last listing or this client has written to it since, or the poll times out.</summary>
        public Task<ListFolderLongpollResult> GetPendingChanges(CancellationToken cancellationToken) => Task.Run(async () =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            var timeout = DateTime.UtcNow + LongpollTimeout;
            while (DateTime.UtcNow < timeout)
            {
                lock (_lock)
                {
                    // The lock is taken only for each check and released before the delay. A
                    // cancelled token makes Task.Delay throw and end the wait.
                    if (_cursor == null || _writtenSinceCursor.Count > 0 || HasChanged(_cursor, GetListing()))
                        return new ListFolderLongpollResult(true);
                }
                await Task.Delay(PollInterval, cancellationToken);
            }
            return new ListFolderLongpollResult(false);
        }, cancellationToken);

        public Task<Stream> DownloadFile(string path, string rev, CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            var file = ToLocalPath(path);
            if (!File.Exists(file))
                return null;

            var metadata = (FileMetadata)GetMetadata(file);
            // A "rev:" prefix is stripped, so "rev:abc" is compared as "abc". A null rev means the
            // current revision. A missing file gives a null stream rather than an error.
            var requested = rev != null && rev.StartsWith("rev:") ? rev.Substring(4) : rev;
            // Only the current revision can be served; any other raises a lookup error.
            if (requested != null && requested != metadata.Rev)
                throw new ApiException<LookupError>(new LookupError(true), $"Revision {requested} of {path} was not found.");

            return (Stream)new MemoryStream(File.ReadAllBytes(file));
        }, cancellationToken);

        public Task<UploadSessionCursor> StartUploadFile(string path, Stream stream, CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            // The session id is a new GUID written as 32 hex digits. The session file starts
            // empty, and the first chunk is appended at offset 0.
            var cursor = new UploadSessionCursor(Guid.NewGuid().ToString("N"), 0);
            Directory.CreateDirectory(Path.GetDirectoryName(GetSessionFile(cursor)));
            File.WriteAllBytes(GetSessionFile(cursor), Array.Empty<byte>());
            return AppendChunk(stream, cursor);
        }, cancellationToken);

        public Task<UploadSessionCursor> ContinueUploadFile(string path, Stream fileStream, UploadSessionCursor sessionCursor, CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            return AppendChunk(fileStream, sessionCursor);
        }, cancellationToken);

        /// <summary>
        /// Writes the uploaded content to the path. When the file there is not the parent revision and holds other
        /// content, the upload is kept beside it as a conflicted copy.
        /// </summary>
        public Task<FileMetadata> CommitUploadFile(string path, string parentRevision, IDropboxManager dropboxManager, UploadSessionCursor sessionCursor, CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            var session = GetSessionFile(sessionCursor);
            // The session must exist and its length must equal the cursor offset, so a commit
            // before the last chunk is appended fails.
            if (!File.Exists(session) || (ulong)new FileInfo(session).Length != sessionCursor.Offset)
                throw new ApiException<UploadSessionCursor>(sessionCursor, "The upload session was not found or is incomplete.");

            lock (_lock)
            {
                var target = ToLocalPath(path);
                if (File.Exists(target))
                {
                    var current = (FileMetadata)GetMetadata(target);
                    // The parent revision is checked only when a file already exists at the
                    // target. A null parent against an existing file counts as a mismatch.
                    if (current.Rev != parentRevision)
                    {
                        string uploadedHash;
                        using (var uploaded = File.OpenRead(session))
                        {
                            uploadedHash = DropboxHasher.ComputeHash(uploaded);
                        }
                        // Identical content is not a conflict: the session is discarded and the
                        // existing file's metadata is returned.
                        if (uploadedHash == current.ContentHash)
                        {
                            File.Delete(session);
                            return current;
                        }
                        target = GetConflictedCopyPath(target);
                    }
                }

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // When the revision matched, overwrite lets the upload replace the file.
                File.Move(session, target, true);
                return (FileMetadata)Written(target);
            }
        }, cancellationToken);

        public void CreateFolder(string path)
        {
            // Runs synchronously. An existing folder is not an error, and the folder and its
            // parents are recorded as written.
            Authorize(Settings.OAuth2TokenForSync);
            Directory.CreateDirectory(ToLocalPath(path));
            lock (_lock)
            {
                Written(ToLocalPath(path));
            }
        }

        public Task<FileMetadata> RenameFile(string oldPath, string newPath, CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            var source = ToLocalPath(oldPath);
            if (!File.Exists(source))
                throw new ApiException<LookupError>(new LookupError(true), $"{oldPath} was not found.");

            var destination = ToLocalPath(newPath);
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            lock (_lock)
            {
                // File.Move without overwrite throws when the destination exists. The old path
                // shows up as deleted in the next delta because it is missing from the listing.
                File.Move(source, destination);
                return (FileMetadata)Written(destination);
            }
        }, cancellationToken);

        public Task<Metadata> DeleteFile(string path, CancellationToken cancellationToken) => Task.Run(() =>
        {
            Authorize(Settings.OAuth2TokenForSync);
            var local = ToLocalPath(path);
            if (!File.Exists(local) && !Directory.Exists(local))
                throw new ApiException<DeleteError>(new DeleteError(new LookupError(true)), $"{path} was not found.");

            // Metadata is read before deletion so that it can be returned. A folder is deleted
            // with everything in it.
            var metadata = GetMetadata(local);
            if (metadata.IsFolder)
                Directory.Delete(local, true);
            else
                File.Delete(local);
            return metadata;
        }, cancellationToken);

        /// <summary>The sign-in page for the given interface language (here: beside the local folder that plays the account).</summary>
        public static Uri GetAuthorizeUrl(string locale) => new Uri(Path.Combine(RemoteFolder, "authorize") + "?locale=" + Uri.EscapeDataString(locale ?? string.Empty));

        /// <summary>The e-mail address of the account a token opens; the local account has none.</summary>
        public static Task<string> GetDropboxEmail(string token) => Task.Run(() =>
        {
            Authorize(token);
            return (string)null;
        });

        /// <summary>The access token in the address the sign-in page redirects to (its fragment holds access_token=...).</summary>
        public string ParseToken(Uri redirectedUri)
        {
            // A null address gives an empty fragment and a null result.
            var fragment = redirectedUri?.Fragment.TrimStart('#') ?? string.Empty;
            // The first access_token pair wins. Splitting at the first '=' keeps any further '='
            // inside the value, and "#access_token=a%2Fb&token_type=bearer" yields "a/b".
            return fragment.Split('&')
                .Select(p => p.Split('=', 2))
                .Where(p => p.Length == 2 && p[0] == "access_token")
                .Select(p => Uri.UnescapeDataString(p[1]))
                .FirstOrDefault();
        }

        public bool ResetCredentialsIfUnauthorized(Exception ex)
        {
            // Follows the InnerException chain, applying Unwrap at each step, and stops at the
            // first HttpRequestException with status 401 or 403. Authorize raises exactly that
            // kind, so a missing token resets the credentials and notifies the caller.
            for (var e = ex.Unwrap(); e != null; e = e.InnerException?.Unwrap())
            {
                if (e is HttpRequestException http && (http.StatusCode == HttpStatusCode.Unauthorized || http.StatusCode == HttpStatusCode.Forbidden))
                {
                    Logger.Instance.Warn("Dropbox refused the access token; the credentials are reset.");
                    Settings.ResetCredentials();
                    _unauthorizedNotification?.Invoke();
                    return true;
                }
            }
            return false;
        }

        private static void Authorize(string token)
        {
            // Any non-empty token is accepted.
            if (string.IsNullOrEmpty(token))
                throw new HttpRequestException("No valid access token was given.", null, HttpStatusCode.Unauthorized);

            // Creating the folder here means later enumerations of RemoteFolder do not fail
            // because it is missing.
            Directory.CreateDirectory(RemoteFolder);
        }

        private static bool IsSynchronisedFile(string dropboxPath)
        {
            var path = dropboxPath.ToRelativePath();
            // Files named GridSetsInfo.info are excluded even when the filters accept their path.
            return (SyncFileFilter.IsGridSet(path) || SyncFileFilter.IsRecording(path)) && Path.GetFileName(path) != "GridSetsInfo.info";
        }

        /// <summary>
        /// Only the final name is checked. GetListing applies it only to top-level entries, and
        /// deeper entries come through its recursive enumeration.
        /// </summary>
        private static bool IsListed(string localPath) => Path.GetFileName(localPath) != UploadSessionsFolderName;

        private static string ToLocalPath(string dropboxPath)
        {
            // Backslashes become slashes and outer slashes are trimmed, so null, "" and "/" map to
            // RemoteFolder, and "/Grids/a.gridset" maps to RemoteFolder/Grids/a.gridset.
            var relative = (dropboxPath ?? string.Empty).Replace('\\', '/').Trim('/');
            return relative.Length == 0 ? RemoteFolder : Path.Combine(RemoteFolder, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        private static string ToDropboxPath(string localPath) => "/" + Path.GetRelativePath(RemoteFolder, localPath).Replace(Path.DirectorySeparatorChar, '/');

        private static string GetSessionFile(UploadSessionCursor cursor) => Path.Combine(RemoteFolder, UploadSessionsFolderName, cursor.SessionId);

        private static string GetConflictedCopyPath(string localPath)
        {
            var folder = Path.GetDirectoryName(localPath);
            var name = Path.GetFileNameWithoutExtension(localPath);
            var extension = Path.GetExtension(localPath);
            var copy = Path.Combine(folder, $"{name} (conflicted copy){extension}");
            // The first free name wins: "a (conflicted copy).gridset", then "a (conflicted copy
            // 2).gridset", then 3, and so on.
            for (int i = 2; File.Exists(copy); i++)
            {
                copy = Path.Combine(folder, $"{name} (conflicted copy {i}){extension}");
            }
            return copy;
        }

        private static UploadSessionCursor AppendChunk(Stream stream, UploadSessionCursor cursor)
        {
            var session = GetSessionFile(cursor);
            if (!File.Exists(session))
                throw new ApiException<UploadSessionCursor>(cursor, "The upload session was not found.");

            using (var output = new FileStream(session, FileMode.Open, FileAccess.Write))
            {
                // On a mismatch, the error carries the session's actual length as the offset.
                if ((ulong)output.Length != cursor.Offset)
                    throw new ApiException<UploadSessionCursor>(new UploadSessionCursor(cursor.SessionId, (ulong)output.Length), "Incorrect offset.");

                // A seekable stream is positioned at the offset, so the whole file's stream can be
                // passed on every call. A non-seekable stream is read from where it stands.
                if (stream.CanSeek)
                    stream.Position = (long)cursor.Offset;

                var chunk = new byte[ChunkSize];
                int length = 0, read;
                // The chunk is filled until it is full or the stream ends. A 10 MiB file moves the
                // offset 0 → 4194304 → 8388608 → 10485760, and a call at the end appends nothing
                // and returns the same offset.
                while (length < chunk.Length && (read = stream.Read(chunk, length, chunk.Length - length)) > 0)
                {
                    length += read;
                }
                output.Seek(0, SeekOrigin.End);
                output.Write(chunk, 0, length);
                return new UploadSessionCursor(cursor.SessionId, cursor.Offset + (ulong)length);
            }
        }

        private Dictionary<string, Metadata> GetListing()
        {
            // Top-level entries other than the session folder, with each folder itself followed by
            // everything inside it. ToDictionary throws if two paths differ only in case, since
            // both map to the same lower-case key.
            return Directory.EnumerateFileSystemEntries(RemoteFolder).Where(IsListed)
                .SelectMany(e => Directory.Exists(e) ? Directory.EnumerateFileSystemEntries(e, "*", SearchOption.AllDirectories).Prepend(e) : new[] { e })
                .OrderBy(e => e, StringComparer.Ordinal)
                .Select(GetMetadata)
                .ToDictionary(m => m.PathLower);
        }

        private static bool HasChanged(Dictionary<string, Metadata> before, Dictionary<string, Metadata> now)
        {
            // Unequal counts catch deletions. With equal counts, a new path or a changed file
            // revision still counts as a change, as when one file is deleted and another added.
            return before.Count != now.Count || now.Values.Any(e => !before.TryGetValue(e.PathLower, out var previous) || GetRev(previous) != GetRev(e));
        }

        /// <summary>Notes an entry this client wrote, and the folders it lies in, so that the next changes report its deletion even when no listing showed it.</summary>
        private Metadata Written(string localPath)
        {
            // Walks up the parents, stopping before RemoteFolder: for RemoteFolder/A/B/f it
            // records /A/B, /A and then /A/B/f. Callers hold _lock.
            for (var folder = Path.GetDirectoryName(localPath); folder.Length > RemoteFolder.Length; folder = Path.GetDirectoryName(folder))
            {
                var folderMetadata = GetMetadata(folder);
                _writtenSinceCursor[folderMetadata.PathLower] = folderMetadata;
            }
            var metadata = GetMetadata(localPath);
            _writtenSinceCursor[metadata.PathLower] = metadata;
            return metadata;
        }

        /// <summary>
        /// Folders give null, so they never differ by revision.
        /// </summary>
        private static string GetRev(Metadata metadata) => (metadata as FileMetadata)?.Rev;

        private Metadata GetMetadata(string localPath)
        {
            var pathDisplay = ToDropboxPath(localPath);
            var name = Path.GetFileName(localPath);
            if (Directory.Exists(localPath))
                return new FolderMetadata(name, pathDisplay.ToLowerInvariant(), pathDisplay);

            var info = new FileInfo(localPath);
            (DateTime Modified, long Size, string Rev, string ContentHash) revision;
            // A separate lock is used because GetMetadata is also called outside _lock, for folder
            // entries, downloads and deletes.
            lock (_revisions)
            {
                if (!_revisions.TryGetValue(localPath, out revision) || revision.Modified != info.LastWriteTimeUtc || revision.Size != info.Length)
                {
                    string contentHash;
                    using (var stream = File.OpenRead(localPath))
                    {
                        contentHash = DropboxHasher.ComputeHash(stream);
                    }
                    // The revision is the first 16 lower-case hex digits of SHA-256 over the
                    // lower-case path, ":" and the content hash. The same content at the same path
                    // gets the same revision again, while a rename changes it.
                    var rev = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(pathDisplay.ToLowerInvariant() + ":" + contentHash))).Substring(0, 16).ToLowerInvariant();
                    revision = (info.LastWriteTimeUtc, info.Length, rev, contentHash);
                    _revisions[localPath] = revision;
                }
            }
            return new FileMetadata(name, pathDisplay.ToLowerInvariant(), pathDisplay, revision.Rev, (ulong)info.Length, revision.ContentHash);
        }
    }
}
