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
    }
}
