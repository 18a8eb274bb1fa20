/*
 * Reports folder deletions, changes and renames as events. Renamed carries the old and new values
 * in ValueChangedEventArgs, and implementations are disposable.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;

namespace SyreVan.Grids.Storage.Synchronisation.FolderWatcher
{
    public interface IFolderWatcher : IDisposable
    {
        event EventHandler<FileEventArgs> FolderDeleted;

        event EventHandler<FileEventArgs> Changed;

        event EventHandler<ValueChangedEventArgs<string>> Renamed;
    }
}
