/*
 * Lists the stages of a remote file update, from NotStarted through the renames to Uploaded.
 */
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
    public enum UpdateRemoteFileState
    {
        NotStarted,
        RenamedTemp,
        Renamed,
        Uploading,
        Uploaded,
    }
}
