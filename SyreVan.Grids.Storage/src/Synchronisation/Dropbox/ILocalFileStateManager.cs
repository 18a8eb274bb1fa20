/*
 * Gives the sync side events for local grid-set saves, deletions and closes, a check for whether a
 * file is open, and access to a local grid set as an archive folder. Each Raise method pairs with
 * the event of the same name.
 */
using System;
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public interface ILocalFileStateManager
    {
        event EventHandler<string> LocalFileSaving;
        event EventHandler<string> LocalFileDeleted;
        event EventHandler LocalFileClosed;

        void RaiseLocalFileSaving(string fileName);
        void RaiseLocalFileDeleted(string fileName);
        void RaiseLocalFileClosed();

        bool IsLocalFileOpen(string fileName);

        SyreVan.IO.IArchiveFolder GetLocalGridSet(string fileName);
    }

}
