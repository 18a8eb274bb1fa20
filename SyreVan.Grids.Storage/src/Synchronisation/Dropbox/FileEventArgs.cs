/*
 * Carries the details of one file-sync notification: the file's new sync state, its file type
 * filter and its name, all fixed at construction.
 */
using System;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public class FileEventArgs : EventArgs
    {
        public FileSyncState SyncState { get; private set; }
        public FileType FileFilter { get; private set; }
        public string Name { get; private set; }

        public FileEventArgs(FileSyncState syncState, FileType fileFilter, string name)
        {
            SyncState = syncState;
            FileFilter = fileFilter;
            Name = name;
        }
    }
}
