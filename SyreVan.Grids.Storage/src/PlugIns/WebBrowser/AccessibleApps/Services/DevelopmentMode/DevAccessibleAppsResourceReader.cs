/*
 * Gives access to the local folder for accessible apps development resources, resolved through the
 * data store. It exposes a watcher on that folder as the FileSystemChanged event, lists the
 * folder's entries, and reads a file's text by name.
 */
using System.IO;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.DevelopmentMode
{
    public class DevAccessibleAppsResourceReader
    {
        public static ArchiveContentType ArchiveContentType { get; } = ArchiveContentType.AccessibleAppsJavaScriptDevelopment;

        private readonly IDataStore _dataStore;
        private readonly Synchronisation.FolderWatcher.IFolderWatcher _accessibleAppsFolderWatcher;

        /// <summary>
        /// Fires when a change is detected in the file system.
        /// </summary>
        public event System.EventHandler<Synchronisation.Dropbox.FileEventArgs> FileSystemChanged
        {
            // The event keeps no handlers of its own. Handlers are added to and removed from the
            // watcher created in the constructor.
            add => _accessibleAppsFolderWatcher.Changed += value;
            remove => _accessibleAppsFolderWatcher.Changed -= value;
        }

        public DevAccessibleAppsResourceReader(IDataStore dataStore)
        {
            _dataStore = dataStore;

            // The watcher is created once, for the folder resolved here. GetArchiveFolder resolves
            // the path again on each call.
            var accessibleAppsResourcesPath = _dataStore.GetPath(ArchiveContentType);
            var folder = _dataStore.GetFolder(accessibleAppsResourcesPath);

            _accessibleAppsFolderWatcher = _dataStore.CreateFolderWatcher(folder);
        }

        public IArchiveFolder GetArchiveFolder()
        {
            var accessibleAppsResourcesPath = _dataStore.GetPath(ArchiveContentType);
            if (accessibleAppsResourcesPath == null)
            {
                Logger.Instance.Error("Failed to get the accessible apps javascript directory");
                return null;
            }

            return _dataStore.GetFolder(accessibleAppsResourcesPath);
        }

        public string GetContent(string fileName)
        {
            var entry = GetArchiveFolder().GetEntry(fileName);
            if (entry == null)
            {
                // A missing file reads as an empty string rather than an error, so the cache
                // stores empty content for it.
                return "";
            }

            using (var streamReader = new StreamReader(entry.Read()))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
