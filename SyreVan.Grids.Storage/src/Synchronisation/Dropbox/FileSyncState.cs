/*
 * Lists per-file synchronisation states for the Dropbox sync. The twelve distinct values run from
 * 0 to 11, and every name after OutdatedGridSet is an alias of one of them.
 */
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public enum FileSyncState
    {
        None,
        PendingDownload,
        Downloading,
        Downloaded,
        PendingUpload,
        Uploading,
        PostponeUpdate,
        Deleted,
        Large,
        DownloadError, UploadError, OutdatedGridSet,
        /// <summary>
        /// An alias shares its target's number, so a switch or equality test cannot tell Synced
        /// from Downloaded, and ToString gives one name for all of them.
        /// </summary>
        NoSyncState = None, Unknown = None, InSync = Downloading, in_sync = Downloaded, Synced = Downloaded, Synchronised = Downloaded,
        Updated = Downloaded, RemoteUpdated = Downloaded, OlderThanRemote = Downloaded, ConflictingEdit = PostponeUpdate,
        RemoteChange = PendingDownload, Available = PendingDownload, NewerVersionRequired = PendingDownload, Uploaded = PendingUpload,
        Syncing = Downloading, Failed = DownloadError, NotBackedUp = Large, deleted = Deleted, DeletedOnRemote = Deleted,
    }
}
