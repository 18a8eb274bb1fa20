/*
 * Detects changes in the cloud folder and converts them into local sync jobs. WaitForChanges
 * long-polls until the service reports changes, follows the service's back-off, and retries
 * connection resets. ApplyChanges then pages through delta results, blocking on the async calls.
 * For each entry that SyncFileFilter includes, it creates a local-delete confirmation, a download
 * job, or a remote-delete job for a stray .info file. A deleted "Grid Sets" entry also marks the
 * manager as faulted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dropbox.Api.Files;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking
{
    /// <summary>
    /// Tracks changes to the remote server since the last synchronisation.
    /// </summary>
    internal class RemoteChangesTracker : ChangesTrackerBase
    {
        private readonly IDropboxClient _client;
        private UserViewModelBase _user;

        public RemoteChangesTracker(IDropboxClient client, UserViewModelBase user)
        {
            _client = client;
            _user = user;
        }

        /// <summary>
        /// Returns true only when the long poll reports changes. It returns false when cancelled,
        /// and rethrows any exception that is neither a cancellation nor a connection reset.
        /// </summary>
        protected override bool WaitForChanges(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                //Dropbox API delta requests are outdated, and way too slow for the requirements of a sync that typically only watches a small number of
                //files that are known to the file state manager. We now use the list_folder/longpoll_folder and list_folder/continue API methods,
                //as recommended by Dropbox.
                try
                {
                    // Blocking on .Result wraps failures in AggregateException, so the catch block
                    // receives the wrapped form.
                    ListFolderLongpollResult longpollResponse = _client.GetPendingChanges(cancellationToken).Result;

                    if (longpollResponse.Changes)
                    {
                        return true;
                    }
                    // Now we implement our own back-off strategy by waiting for as long as the API requested.
                    Task.Delay(TimeSpan.FromSeconds(longpollResponse.Backoff ?? 0), cancellationToken).Wait();
                }
                catch (Exception e)
                {
                    // This exception is typically raised when the SyncOnceOff mode is used
                    if (ExceptionHelper.IsCancellation(e))
                    {
                        return false;
                    }
                    if (ServiceContainer.GlobalInstance.GetService<IErrorHandling>().IsConnectionResetException(e))
                    {
                        // This delay is not tied to the token, so a cancellation that arrives
                        // during it still waits out the full second.
                        Task.Delay(1000).Wait();// Simple retry strategy if connection reset on Dropbox API connection.
                    } else
                    {
                        throw;
                    }
                }
            }

            // Dropbox called Stop() on this cancellation token source. Simply ignore it.
            return false;
        }

        /// <summary>
        /// Calls ProcessDeltaAsync repeatedly until a page reports no more results. Any exception,
        /// including a cancellation, is logged and passed to ResetCredentialsIfUnauthorized, and
        /// the method returns false. In that case HasChanges stays set, and newRemoteJobs keeps the
        /// jobs gathered from earlier pages.
        /// </summary>
        public bool ApplyChanges(DropboxSettings context, CancellationToken cancellationToken, out List<RemoteJob> newRemoteJobs, IDropboxManager dropboxManager)
        {
            newRemoteJobs = new();
            try
            {
                bool hasMore;
                do
                {
                    hasMore = ProcessDeltaAsync(context, cancellationToken, newRemoteJobs, dropboxManager).Result;
                } while (hasMore);
                HasChanges = false;
                return true;
            }
            catch (Exception e)
            {
                e = ExceptionHelper.Unwrap(e);
                Logger.Instance.ErrorFormat("Error getting remote changes: {0}", e);
                _client.ResetCredentialsIfUnauthorized(e);
            }

            return false;
        }

        private async Task<bool> ProcessDeltaAsync(DropboxSettings context, CancellationToken cancellationToken, List<RemoteJob> result, IDropboxManager dropboxManager)
        {
            var deltaResult = await _client.GetDelta(cancellationToken);

            // A null delta ends paging with no jobs added.
            if (deltaResult == null)
            {
                return false;
            }

            foreach (Metadata entry in deltaResult.Entries)
            {
                if (entry.IsDeleted == true && string.Compare(entry.Name, "Grid Sets", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Marking the manager as faulted does not stop this page from being processed.
                    dropboxManager.MarkFaulted(NotificationType.SyncFailed);
                }

                // Paths are converted to relative form before filtering, because Include expects a
                // path directly under "Grid Sets" or a recordings folder.
                if (SyncFileFilter.Include(entry.PathDisplay.ToRelativePath(), _user))
                {
                    if (entry.IsDeleted)
                    {
                        // Deletions are queued without an IsEffective check.
                        result.Add(new ConfirmDeleteLocalFileJob(entry.PathDisplay.ToRelativePath().ToLocalPath()));
                    }
                    else if (!entry.IsFolder)
                    {
                        string itemFileExtension = Path.GetExtension(entry.PathDisplay);
                        string infoFile = Path.GetExtension("GridSetsInfo.info");

                        // Any other .info file that passes the filter is deleted remotely with no
                        // revision. For example, "Grid Sets/Old.info" is deleted, while "Grid
                        // Sets/GridSetsInfo.info" is downloaded. The name match here is
                        // case-insensitive.
                        if (itemFileExtension == infoFile && !entry.AsFile.IsGridSetInfo())
                        {
                            result.Add(new DeleteRemoteFileJob(entry.PathDisplay, null, null));// Only the official info-file may be kept.
                            continue;
                        }

                        // AsFile is used only after deleted entries and folders have been ruled
                        // out.
                        var job = new DownloadRemoteFileJob(entry.PathDisplay.ToRelativePath().ToLocalPath(), DropboxMetadata.FromMetadata(entry.AsFile), entry.AsFile.ContentHash);

                        if (job.IsEffective(context.FileState))
                        {
                            result.Add(job);
                        }
                    }
                }
            }

            // true makes ApplyChanges fetch the next page.
            return deltaResult.HasMore;
        }
    }
}
