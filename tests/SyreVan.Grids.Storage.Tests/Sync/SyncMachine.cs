/*
 * Builds a throwaway sync environment in a temp folder and runs the Dropbox sync in-process. The
 * constructor creates the root and user folders, points the Dropbox remote under the same root and
 * registers the services the sync takes from the global service container. StartSync then builds a
 * DropboxManager over the user folder and restarts it. The nested classes are minimal
 * implementations of connectivity, UI dispatch, folder watching, open-file tracking and the data
 * store, each answering only what the sync needs. Static helpers build a grid set archive in
 * memory, poll for a condition and compare files, and Dispose deletes the whole root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Net;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Tests.Sync
{
    /// <summary>
    /// What the application (SyreVan.Grids.Grid3) hands the sync: a signed-in user over a folder on disk, its data store, its
    /// open-file tracking and folder watcher, and a machine that is online. The Dropbox remote is a folder too.
    /// </summary>
    internal sealed class SyncMachine : IDisposable
    {
        public SyncMachine()
        {
            // A new temp directory for each machine keeps runs apart. Everything else lives under
            // it, so Dispose can delete one tree.
            Root = Directory.CreateTempSubdirectory("sync-").FullName;
            UserFolder = Directory.CreateDirectory(Path.Combine(Root, "User")).FullName;
            // RemoteFolder is static, so the most recently constructed SyncMachine decides where
            // every DropboxClient writes.
            DropboxClient.RemoteFolder = Path.Combine(Root, "Dropbox");
            User = new TestUser(UserFolder);
            User.Accounts.OnlineGridsSettings.Email = "alex@example.org";
            User.Accounts.DropboxSettings.SetCredentials(null, null, "token-1");

            // Services go into the process-wide container. Dispose does not remove them, so they
            // outlive this machine.
            var services = ServiceContainer.GlobalInstance;
            // The container registers itself, so code asking for IServiceProvider gets this same
            // container.
            services.AddService<IServiceProvider>(services);
            services.AddService<IConnectivityMonitor>(new Online());
            services.AddService<IDispatcher>(new CallingThread());
            services.AddService<IErrorHandling>(new ErrorHandling());
            services.AddService<IDropboxHasher>(new DropboxHasher());
            services.AddService<IContentEncrypter>(new ContentEncrypter());
            // The data store's temp folder is Root/Temp, the only collection TestDataStore serves.
            services.AddService<IDataStore>(new TestDataStore(Path.Combine(Root, "Temp")));
        }

        public string Root { get; }

        public string UserFolder { get; }

        public TestUser User { get; }

        public string Remote(string path) => Path.Combine(DropboxClient.RemoteFolder, path);

        public string Local(string path) => Path.Combine(UserFolder, path);

        /// <summary>
        /// Set by StartSync, so it stays null until a sync has been started.
        /// </summary>
        public ILocalFileStateManager LocalFiles { get; private set; }

        /// <summary>
        /// Relies on the services registered by the constructor. Each call creates a new
        /// LocalFileState and replaces LocalFiles.
        /// </summary>
        public DropboxManager StartSync()
        {
            LocalFiles = new LocalFileState(UserFolder);
            var manager = new DropboxManager(User, new FileSystemArchiveFolder(UserFolder, ArchiveMode.Update), LocalFiles, new NoFolderWatcher(), null);
            manager.RestartSync();
            return manager;
        }

        /// <summary>
        /// Creates a grid set inside an in-memory compressed archive and returns its bytes, ready
        /// to be written into the user or remote folder.
        /// </summary>
        public static byte[] CreateGridSet(string name)
        {
            var stream = new MemoryStream();
            using (var archive = new CompressedArchiveFolder(name, stream, ArchiveMode.Create, true))
            {
                StorageContainerPersister.Save(GridSet.Create(archive, "en-GB", 2, 2));
            }
            // Taken only after the using block has disposed the archive, so anything the archive
            // writes on disposal is included in the bytes.
            return stream.ToArray();
        }

        /// <summary>
        /// Polls condition every 50 ms and throws a TimeoutException naming what once 30 seconds
        /// have passed.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, string what)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException("Timed out waiting until " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// True only when both files exist with identical contents. An IOException, such as a file
        /// still held open while being written, reads as false, so a WaitUntil poll simply tries
        /// again.
        /// </summary>
        public static bool SameFile(string a, string b)
        {
            try
            {
                return File.Exists(a) && File.Exists(b) && File.ReadAllBytes(a).AsSpan().SequenceEqual(File.ReadAllBytes(b));
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// An IOException leaves the temp tree behind instead of failing the test.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// A user over the given folder whose Accounts is a new instance, so the machine's
        /// constructor can fill in the email and Dropbox credentials.
        /// </summary>
        internal sealed class TestUser : UserViewModelBase
        {
            public TestUser(string folderPath)
                : base(folderPath)
            {
                Accounts = new Grid3.Accounts.Accounts();
            }

            /// <summary>
            /// Counts SaveLocal calls instead of writing to disk. The increment is atomic, so calls
            /// from several threads are all counted.
            /// </summary>
            public int Saves;

            public override void SaveLocal() => Interlocked.Increment(ref Saves);
        }

        private sealed class Online : IConnectivityMonitor
        {
            /// <summary>
            /// Always connected. The event accessors keep no handlers, so nothing is ever told of a
            /// change.
            /// </summary>
            public bool Connected => true;

            public event EventHandler ConnectivityChanged { add { } remove { } }
        }

        private sealed class CallingThread : IDispatcher
        {
            /// <summary>
            /// Claims to be on the UI thread and runs every action inline and at once, queued ones
            /// included. Priority, the synchronous flag and the timeout have no effect, so
            /// dispatched work finishes before the dispatch call returns.
            /// </summary>
            public bool CurrentlyOnUIThread => true;
            public void InvokeOnUIThread(Action action, bool synchronous = true, InvokePriority priority = InvokePriority.Normal) => action();
            public T InvokeOnUIThread<T>(Func<T> func, InvokePriority priority = InvokePriority.Normal, TimeSpan? timeout = null) => func();
            public void QueueOnUIThread(Action action, InvokePriority priority = InvokePriority.Normal) => action();
        }

        private sealed class NoFolderWatcher : IFolderWatcher
        {
            /// <summary>
            /// The event accessors keep no handlers, so no folder change is ever reported.
            /// </summary>
            public event EventHandler<FileEventArgs> FolderDeleted { add { } remove { } }
            public event EventHandler<FileEventArgs> Changed { add { } remove { } }
            public event EventHandler<ValueChangedEventArgs<string>> Renamed { add { } remove { } }
            public void Dispose() { }
        }

        private sealed class LocalFileState : ILocalFileStateManager
        {
            private readonly string _folder;

            /// <summary>
            /// Holds the user folder that GetLocalGridSet resolves file names against.
            /// </summary>
            public LocalFileState(string folder) => _folder = folder;

            public event EventHandler<string> LocalFileSaving;
            public event EventHandler<string> LocalFileDeleted;
            public event EventHandler LocalFileClosed;

            /// <summary>
            /// These let a test raise each event by hand; with no subscriber, nothing happens.
            /// </summary>
            public void RaiseLocalFileSaving(string fileName) => LocalFileSaving?.Invoke(this, fileName);
            public void RaiseLocalFileDeleted(string fileName) => LocalFileDeleted?.Invoke(this, fileName);
            public void RaiseLocalFileClosed() => LocalFileClosed?.Invoke(this, EventArgs.Empty);

            /// <summary>
            /// No file is ever reported as open.
            /// </summary>
            public bool IsLocalFileOpen(string fileName) => false;

            /// <summary>
            /// Opens the named file under the folder for reading as a compressed archive that holds
            /// the file stream. File.OpenRead throws if the file is missing.
            /// </summary>
            public IArchiveFolder GetLocalGridSet(string fileName) =>
                new CompressedArchiveFolder(fileName, File.OpenRead(Path.Combine(_folder, fileName)), ArchiveMode.Read);
        }

        private sealed class TestDataStore : IDataStore
        {
            private readonly string _temp;

            public TestDataStore(string temp) => _temp = temp;

            /// <summary>
            /// Only the Temp collection is served, as an updatable folder under the temp path. Any
            /// other type throws NotSupportedException, as do the members below that are not
            /// needed.
            /// </summary>
            public IArchiveFolder GetArchiveCollectionFolder(ArchiveContentType archiveContentType) =>
                archiveContentType == ArchiveContentType.Temp ? new FileSystemArchiveFolder(_temp, ArchiveMode.Update) : throw new NotSupportedException();

            /// <summary>
            /// For a missing file it returns null and sets dateCreated to default(DateTime).
            /// Otherwise the path, length and last write time come from the file, with the times in
            /// UTC.
            /// </summary>
            public FileMetadata GetMetadata(string fileName, out DateTime dateCreated)
            {
                var file = new FileInfo(fileName);
                dateCreated = file.Exists ? file.CreationTimeUtc : default;
                return file.Exists ? new FileMetadata { Path = fileName, Size = file.Length, UtcDateModified = file.LastWriteTimeUtc } : null;
            }

            public IArchiveCollection GetArchiveCollection(ArchiveContentType archiveContentType) => throw new NotSupportedException();
            public IArchiveCollection GetArchiveCollection(ArchiveUserContentType userArchiveContentType, UserViewModelBase user) => throw new NotSupportedException();
            public IArchiveCollection CreateZipFilesArchiveCollection(Func<string, IContentEncrypter> contentEncrypterCallback, string path, string[] extensions) => throw new NotSupportedException();
            public IArchiveFolder GetArchiveCollectionFolder(ArchiveLanguageContentType archiveContentType, UserViewModelBase user, string language) => throw new NotSupportedException();
            public IArchiveFolder GetArchiveCollectionFolder(ArchiveUserContentType archiveContentType, UserViewModelBase user = null) => throw new NotSupportedException();
            public IArchiveFolder GetFolder(ArchiveSingletonType archiveSingletonType) => throw new NotSupportedException();
            public IArchiveFolder GetFolder(string path, bool resolvePlaceholders, ArchiveMode archiveMode = ArchiveMode.AutoDetect) => throw new NotSupportedException();
            public string GetPath(ArchiveContentType archiveContentType) => throw new NotSupportedException();
            public IFolderWatcher CreateFolderWatcher(IArchiveFolder folder) => throw new NotSupportedException();
            public void MoveFile(string sourceFileName, string destinationFileName) => throw new NotSupportedException();
            public ITempDirectory CreateTempDirectory() => throw new NotSupportedException();
            public bool IsDirectoryWriteable(string path) => throw new NotSupportedException();
        }
    }
}
