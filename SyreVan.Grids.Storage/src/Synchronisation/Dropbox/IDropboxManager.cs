/*
 * Describes the sync manager's state: status flags, the grid sets still pending and each file's
 * remote sync state. Events report changes to waiting, to synchronised status, to remote files,
 * and restarts.
 */
using System;
using System.Collections.Generic;
using Dropbox.Api.Files;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public interface IDropboxManager
    {
        bool HasPendingOutboundChanges { get; }

        /// <summary>
        /// HasSynchronised is the only property here with a setter; consumers can only read the
        /// others.
        /// </summary>
        bool HasSynchronised { get; set; }

        bool IsFaulted { get; }

        bool IsOffline { get; }

        bool IsSynchronising { get; }

        bool IsWaiting { get; }

        bool IsWaitingForConnection { get; }

        IEnumerable<string> PendingGridSets { get; }

        event EventHandler HasSynchronisedChanged;

        event EventHandler IsWaitingChanged;

        event EventHandler<FileEventArgs> RemoteFileEvent;

        event EventHandler Restarting;

        FileSyncState GetRemoteFileSyncState(string fileName);

        bool IsLarge(string fileName);

        void RaiseRemoteFileEvent(string fileName, FileSyncState state);

        void RestartSync();

        void RaiseIsWaitingChanged();

        void MarkFaulted(NotificationType notificationType);
        void OnStateChanged(string fileName, FileSyncState state);
    }
}
