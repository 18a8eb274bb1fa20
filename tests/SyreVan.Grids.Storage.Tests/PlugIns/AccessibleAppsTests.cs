/*
 * Tests loading accessible-app resources, that is JSON command descriptions and the JavaScript
 * files they name, from a bucket folder on disk into a local cache, and serving them by web host.
 * Each test instance gets a fresh temporary root that holds the bucket, the cache and the
 * developer folder, and Dispose deletes that root. Service builds an AccessibleAppsService over a
 * resource cache, which sits over a folder client for the bucket. The tests write files with Put,
 * query the service, and then inspect the cache folder's file names. A cut-down IDataStore and a
 * FolderWatcher whose Changed event the test raises by hand supply the folders and the watcher
 * that these services use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.DevelopmentMode;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Tests.PlugIns
{
    public sealed class AccessibleAppsTests : IDisposable
    {
        /// <summary>
        /// One site description with a host, a script key, a colour, a symbol, two commands in one
        /// category and one hot-spot category.
        /// </summary>
        private const string ZoomJson = @"{
            ""Id"": ""Zoom"", ""Hosts"": [""zoom.example.org""], ""JavaScriptKey"": ""zoom.js"", ""BackgroundColor"": ""#336699"", ""Symbol"": ""zoom.wmf"",
            ""GridCommandCategories"": [ { ""Id"": ""Meeting"", ""Commands"": [
                { ""Id"": ""Mute"", ""Type"": ""GridAnimation"" }, { ""Id"": ""Title"", ""Type"": ""GridMetadata"", ""Symbol"": ""speak.wmf"" } ] } ],
            ""GridHotSpotCategories"": [ { ""Id"": ""Buttons"", ""Commands"": [ { ""Id"": ""Join"", ""Type"": ""AutoContent"" } ] } ] }";

        /// <summary>
        /// A new GUID per instance keeps each test's files apart.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "accessible-apps-" + Guid.NewGuid().ToString("N"));
        private readonly DataStore _dataStore;

        public AccessibleAppsTests()
        {
            _dataStore = new DataStore(_root);
        }

        public void Dispose() => Directory.Delete(_root, true);

        private string Bucket => Path.Combine(_root, "bucket");

        private void Put(string folder, string name, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, name)));
            File.WriteAllText(Path.Combine(folder, name), content);
        }

        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 text. Cache files are named with the resource name
        /// followed by a dot and this hash.
        /// </summary>
        private static string ETag(string content) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(content)));

        /// <summary>
        /// A null testFolder reads the bucket root, while a name reads only that subfolder of the
        /// bucket.
        /// </summary>
        private AccessibleAppsService Service(string testFolder = null) =>
            new AccessibleAppsService(new AccessibleAppsResourceCache(new AccessibleAppsFolderClient(Bucket, testFolder), _dataStore, (path, mode) => new FileSystemArchiveFolder(path, mode)));

        /// <summary>
        /// Returns the cached file names in sorted order, or an empty array when the cache folder
        /// was never created.
        /// </summary>
        private string[] LocalCache() =>
            Directory.Exists(_dataStore.CacheFolder) ? Directory.GetFiles(_dataStore.CacheFolder).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];

        /// <summary>
        /// Returns null when no script matches the URL's host.
        /// </summary>
        private static string ScriptFor(AccessibleAppsService service, string url) =>
            service.GetJavaScriptResources(new Uri(url)).SingleOrDefault()?.JavaScript;

        [Fact]
        public void ResourcesLoadFromTheBucketIntoTheLocalCacheAndServeTheirSitesWhenOffline()
        {
            Put(Bucket, "zoom.json", ZoomJson);
            Put(Bucket, "zoom.js", "GridCommands = {};");
            // This description has no script or commands, and only the complete site loads as a
            // resource.
            Put(Bucket, "broken.json", @"{ ""Id"": ""Broken"", ""Hosts"": [""broken.example.org""] }");

            var service = Service();
            var zoom = Assert.Single(service.GetCommandResources());
            Assert.Equal(("Zoom", "zoom.wmf", "zoom.js"), (zoom.Id, zoom.Symbol, zoom.JavaScriptKey));
            // The colour "#336699" is parsed to red 0x33, green 0x66 and blue 0x99.
            Assert.Equal(Color.FromRgb(0x33, 0x66, 0x99), zoom.BackgroundColor);
            var animations = Assert.Single(zoom.GetCommandCategoriesByType(CommandType.GridAnimation));
            // Command ids are qualified as site, category and command, joined by slashes.
            Assert.Equal("Zoom/Meeting/Mute", Assert.Single(animations.CommandList).Id);
            // Symbols named in a command get the "[GRID3X]" prefix.
            Assert.Equal("[GRID3X]speak.wmf", Assert.Single(Assert.Single(zoom.GetCommandCategoriesByType(CommandType.GridMetadata)).CommandList).Symbol.ToString());
            Assert.Equal("Buttons", Assert.Single(zoom.GetCommandCategoriesByType(CommandType.AutoContent)).Id);

            // The host is matched regardless of case, and the URL's path plays no part.
            var script = Assert.Single(service.GetJavaScriptResources(new Uri("https://ZOOM.example.org/j/42")));
            Assert.Equal(("GridCommands = {};", "grid://grid/Zoom"), (script.JavaScript, script.Id));
            Assert.Null(ScriptFor(service, "https://example.org/"));
            // Every file that was fetched is cached, including the description that did not load
            // as a resource.
            Assert.Equal(new[] { "broken.json." + ETag(@"{ ""Id"": ""Broken"", ""Hosts"": [""broken.example.org""] }"), "zoom.js." + ETag("GridCommands = {};"), "zoom.json." + ETag(ZoomJson) }, LocalCache());

            // Without the bucket the program still has what it fetched last.
            Directory.Move(Bucket, Bucket + ".away");
            Assert.Equal("GridCommands = {};", ScriptFor(Service(), "https://zoom.example.org/"));

            // A changed script replaces its copy in the local cache; a resource gone from the bucket leaves it.
            Directory.Move(Bucket + ".away", Bucket);
            File.Delete(Path.Combine(Bucket, "broken.json"));
            Put(Bucket, "zoom.js", "GridCommands = { mute: 1 };");
            Assert.Equal("GridCommands = { mute: 1 };", ScriptFor(Service(), "https://zoom.example.org/"));
            // The new script is cached under the hash of its new content.
            Assert.Equal(new[] { "zoom.js." + ETag("GridCommands = { mute: 1 };"), "zoom.json." + ETag(ZoomJson) }, LocalCache());
        }

        [Fact]
        public void ADeveloperFolderOverridesTheBucketAndFollowsItsChanges()
        {
            Put(Bucket, "zoom.json", ZoomJson);
            Put(Bucket, "zoom.js", "from the bucket");
            Put(_dataStore.DevelopmentFolder, "zoom.js", "from the developer");

            // The developer-mode cache reads the developer folder ahead of the bucket.
            var cache = new DevAccessibleAppsResourceCache(new AccessibleAppsFolderClient(Bucket, null), _dataStore, (path, mode) => new FileSystemArchiveFolder(path, mode));
            var service = new AccessibleAppsService(cache);
            Assert.Equal("from the developer", ScriptFor(service, "https://zoom.example.org/"));

            Put(_dataStore.DevelopmentFolder, "zoom.js", "edited by the developer");
            // The test watcher never watches the disk, so the change is raised by hand; the same
            // service then returns the edited script without being rebuilt.
            _dataStore.Watcher.RaiseChanged(Path.Combine(_dataStore.DevelopmentFolder, "zoom.js"));
            Assert.Equal("edited by the developer", ScriptFor(service, "https://zoom.example.org/"));

            // A developer-mode cache combined with a test folder is refused with an exception.
            Assert.ThrowsAny<Exception>(() => new DevAccessibleAppsResourceCache(new AccessibleAppsFolderClient(Bucket, "alex"), _dataStore, (path, mode) => new FileSystemArchiveFolder(path, mode)));
        }

        [Fact]
        public void AMalformedCommandFileIsSkippedAndTheOtherSitesStillLoad()
        {
            Put(Bucket, "zoom.json", ZoomJson);
            Put(Bucket, "zoom.js", "GridCommands = {};");
            // The file is not valid JSON.
            Put(Bucket, "bad.json", "{ \"Id\": oops }");

            // The bad file is skipped without an exception, and the valid site still loads.
            Assert.Equal("Zoom", Assert.Single(Service().GetCommandResources()).Id);
        }

        [Fact]
        public void InTestingModeOnlyTheTestFolderIsReadAndNothingIsKept()
        {
            Put(Bucket, "alex/zoom.json", ZoomJson);
            Put(Bucket, "alex/zoom.js", "under test");
            Put(Bucket, "zoom.js", "live");
            Put(Bucket, "sam/zoom.js", "someone else's test");

            // Only the named test subfolder is read, not the root script or another tester's
            // subfolder.
            Assert.Equal("under test", ScriptFor(Service("alex"), "https://zoom.example.org/"));
            // Testing mode writes nothing to the local cache.
            Assert.Empty(LocalCache());
        }

        /// <summary>
        /// The application's data store (in SyreVan.Grids.Grid3, which this part does not reference), over a temporary folder; only
        /// what the accessible-apps services ask of it.
        /// </summary>
        private sealed class DataStore : IDataStore
        {
            public DataStore(string root)
            {
                // Both folders sit under the test's temporary root and are deleted with it.
                CacheFolder = Path.Combine(root, "AccessibleAppsCache");
                DevelopmentFolder = Path.Combine(root, "AccessibleAppsDevelopment");
            }

            public string CacheFolder { get; }
            public string DevelopmentFolder { get; }
            public FolderWatcher Watcher { get; } = new FolderWatcher();

            /// <summary>
            /// Only the two accessible-apps content types have paths; any other type throws.
            /// </summary>
            public string GetPath(ArchiveContentType archiveContentType) => archiveContentType switch
            {
                ArchiveContentType.AccessibleAppsJavaScriptCache => CacheFolder,
                ArchiveContentType.AccessibleAppsJavaScriptDevelopment => DevelopmentFolder,
                _ => throw new NotSupportedException(),
            };

            /// <summary>
            /// resolvePlaceholders is ignored and the path is used as given.
            /// </summary>
            public IArchiveFolder GetFolder(string path, bool resolvePlaceholders = false, ArchiveMode archiveMode = ArchiveMode.AutoDetect) => new FileSystemArchiveFolder(path, archiveMode);

            /// <summary>
            /// Every call returns the same watcher, so the test can raise events on whatever
            /// subscribed to it.
            /// </summary>
            public IFolderWatcher CreateFolderWatcher(IArchiveFolder folder) => Watcher;

            /// <summary>
            /// The metadata is read from the file system for the named file.
            /// </summary>
            public FileMetadata GetMetadata(string fileName, out DateTime dateCreated)
            {
                dateCreated = File.GetCreationTimeUtc(fileName);
                return new FileMetadata { Path = fileName, Size = new FileInfo(fileName).Length, UtcDateModified = File.GetLastWriteTimeUtc(fileName) };
            }

            /// <summary>
            /// The remaining members throw NotSupportedException, so a call to any of them fails
            /// the test.
            /// </summary>
            public IArchiveCollection GetArchiveCollection(ArchiveContentType archiveContentType) => throw new NotSupportedException();
            public IArchiveCollection GetArchiveCollection(ArchiveUserContentType userArchiveContentType, UserViewModelBase user) => throw new NotSupportedException();
            public IArchiveCollection CreateZipFilesArchiveCollection(Func<string, IContentEncrypter> contentEncrypterCallback, string path, string[] extensions) => throw new NotSupportedException();
            public IArchiveFolder GetArchiveCollectionFolder(ArchiveLanguageContentType archiveContentType, UserViewModelBase user, string language) => throw new NotSupportedException();
            public IArchiveFolder GetArchiveCollectionFolder(ArchiveUserContentType archiveContentType, UserViewModelBase user = null) => throw new NotSupportedException();
            public IArchiveFolder GetArchiveCollectionFolder(ArchiveContentType archiveContentType) => throw new NotSupportedException();
            public IArchiveFolder GetFolder(ArchiveSingletonType archiveSingletonType) => throw new NotSupportedException();
            public void MoveFile(string sourceFileName, string destinationFileName) => throw new NotSupportedException();
            public ITempDirectory CreateTempDirectory() => throw new NotSupportedException();
            public bool IsDirectoryWriteable(string path) => throw new NotSupportedException();
        }

        /// <summary>
        /// Only Changed is ever raised, through RaiseChanged; FolderDeleted and Renamed are never
        /// raised, and Dispose does nothing.
        /// </summary>
        private sealed class FolderWatcher : IFolderWatcher
        {
            public event EventHandler<FileEventArgs> FolderDeleted;
            public event EventHandler<FileEventArgs> Changed;
            public event EventHandler<ValueChangedEventArgs<string>> Renamed;

            /// <summary>
            /// The event is raised with a sync state of None and a file type of Any, carrying only
            /// the path.
            /// </summary>
            public void RaiseChanged(string path) => Changed?.Invoke(this, new FileEventArgs(FileSyncState.None, FileType.Any, path));

            public void Dispose()
            {
            }
        }
    }
}
