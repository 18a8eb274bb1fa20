using System;
using System.IO;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    /// <summary>
    /// Watches a folder and the folders in it: a file written or created is reported as in sync, a file deleted as
    /// deleted, each by its path within the watched folder; a deleted folder is reported as deleted, and renames as
    /// the old and new paths.
    /// </summary>
    public sealed class FolderWatcher : IFolderWatcher
    {
        private readonly string _path;
        private readonly FileSystemWatcher _watcher;

        public FolderWatcher(string path)
        {
            _path = path;
            Directory.CreateDirectory(path);
            _watcher = new FileSystemWatcher(path) { IncludeSubdirectories = true };
            _watcher.Created += OnChanged;
            _watcher.Changed += OnChanged;
            _watcher.Deleted += OnDeleted;
            _watcher.Renamed += OnRenamed;
            _watcher.EnableRaisingEvents = true;
        }

        public event EventHandler<FileEventArgs> FolderDeleted;

        public event EventHandler<FileEventArgs> Changed;

        public event EventHandler<ValueChangedEventArgs<string>> Renamed;

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (File.Exists(e.FullPath))
            {
                Raise(Changed, FileSyncState.in_sync, e.FullPath);
            }
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            // A deleted path can no longer say what it was: one with an extension was a file.
            Raise(Path.HasExtension(e.Name) ? Changed : FolderDeleted, FileSyncState.Deleted, e.FullPath);
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            Renamed?.Invoke(this, new ValueChangedEventArgs<string>(Path.GetRelativePath(_path, e.OldFullPath), Path.GetRelativePath(_path, e.FullPath)));
        }

        private void Raise(EventHandler<FileEventArgs> handler, FileSyncState state, string fullPath)
        {
            string name = Path.GetRelativePath(_path, fullPath);
            handler?.Invoke(this, new FileEventArgs(state, SyncFileFilter.GetFileType(name), name));
        }

        public void Dispose()
        {
            _watcher.Dispose();
        }
    }
}
