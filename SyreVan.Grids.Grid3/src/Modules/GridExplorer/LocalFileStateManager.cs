/*
 * Relays local gridset file events (saving, deleted, closed) to subscribers through plain events.
 * It also answers two queries against the running app: whether a path names the currently open
 * gridset, and opening a gridset archive for reading.
 */
using System;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    public class LocalFileStateManager : ILocalFileStateManager
    {
        public event EventHandler<string> LocalFileSaving;
        public event EventHandler<string> LocalFileDeleted;
        public event EventHandler LocalFileClosed;

        public void RaiseLocalFileSaving(string fileName)
        {
            LocalFileSaving?.Invoke(this, fileName);
        }

        public void RaiseLocalFileDeleted(string fileName)
        {
            LocalFileDeleted?.Invoke(this, fileName);
        }
        
        public void RaiseLocalFileClosed()
        {
            LocalFileClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Compares only the file-name part of the path, case-insensitively, with the open
        /// gridset's archive folder name. The result is false when no gridset is open.
        /// </summary>
        public bool IsLocalFileOpen(string fileName)
        {
            return GridApp.CurrentGridSet != null && string.Equals(GridApp.CurrentGridSet.ArchiveFolder.Name, 
                System.IO.Path.GetFileName(fileName), StringComparison.OrdinalIgnoreCase);
        }

        public IArchiveFolder GetLocalGridSet(string fileName)
        {
            return GridApp.UserGridSets.OpenGridSetArchive(fileName, ArchiveMode.Read);
        }
    }
}
