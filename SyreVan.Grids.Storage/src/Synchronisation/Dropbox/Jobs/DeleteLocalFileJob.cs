/*
 * Removes a file locally under the global read-write lock. Its state entry is dropped first, so it
 * is forgotten even when the file is already gone. In that case the Deleted event is raised
 * directly.
 */
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
    public class DeleteLocalFileJob : LocalJob
    {
        public override string Description => "Delete local file: " + Path;

        public DeleteLocalFileJob(string path)
        {
            Path = path;
        }

        public DeleteLocalFileJob() { }


        public override void Execute(JobExecutionContext context)
        {
            using (GlobalReadWriteLock.Acquire())
            {
                context.FileState.FilesDictionary.Remove(Path);

                var entry = context.GridSetFolder.GetEntry(Path);

                if (entry == null)
                {
                    context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.Deleted);
                    return;
                }

                entry.Delete(false);
            }
        }
    }
}
