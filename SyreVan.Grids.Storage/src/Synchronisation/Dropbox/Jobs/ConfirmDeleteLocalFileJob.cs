/*
 * Decides whether a remote deletion should remove the local copy. It runs as a remote job at
 * priority 6 for grid sets and 5 otherwise. The synchroniser keeps draining jobs above 4 before it
 * waits for new changes. If the local file was modified after its recorded local-delete time, the
 * deletion is dropped and the file is kept. Otherwise it reports the deletion and queues a
 * DeleteLocalFileJob.
 */
#region Using Directives

using System.IO;

#endregion Using Directives

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
    public class ConfirmDeleteLocalFileJob : RemoteJob
    {
        public override int Priority => IsGridSet ? 6 : 5;

        public override string Description => "Confirm delete local file: " + Path;

        public ConfirmDeleteLocalFileJob(string path)
        {
            Path = path;
        }

        public ConfirmDeleteLocalFileJob() { }


        public override void Execute(RemoteJobExecutionContext context)
        {
            var dataStore = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDataStore>();
            var localMetadata = dataStore.GetMetadata(System.IO.Path.Combine(context.GridSetFolder.FullName, Path), out _);

            var localModifiedDate = localMetadata?.UtcDateModified ?? default;

            var localDeleteDate = context.FileState.GetMetadata(Path)?.UtcDateLocallyDeleted ?? default;

            Logger.Instance.InfoFormat("Local file modified '{0}', deleted '{1}'",
                localModifiedDate,
                localDeleteDate);

            // Both dates must be set, so a file with no local metadata or no delete mark is always
            // deleted. For example, modified 10:05 and deleted 10:00 keeps the file. Modified
            // 09:55 deletes it.
            if (localModifiedDate != default && localDeleteDate != default && (localModifiedDate > localDeleteDate))
            {
                //  Local file has been modified since it was marked as deleted.  Keep the local file.

                var f = context.FileState.GetMetadata(Path);
                // The entry is non-null here because a delete date was found on it.
                f.UtcDateLocallyDeleted = default;
                context.FileState.SetMetadata(f);

                return;
            }

            //  Confirm the deletion and remove the local file.

            context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.Deleted);
            context.AddToLocalQueue(new DeleteLocalFileJob(Path));
        }
    }
}
