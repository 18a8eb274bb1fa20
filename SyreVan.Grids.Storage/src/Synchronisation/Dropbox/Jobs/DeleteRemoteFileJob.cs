/*
 * Deletes a file from Dropbox. Its priority is 4 for grid sets and 3 otherwise, below the
 * synchroniser's threshold of 4. When a later upload supersedes this job, its CurrentRev and
 * RemoteMetadata are carried over to that upload. Execute blocks on the client call. A not-found
 * lookup error counts as success. Other failures and cancellation propagate.
 */
#region Using Directives

using System;
using Dropbox.Api;
using Dropbox.Api.Files;

#endregion Using Directives

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
    /// <summary>
    /// Represents a job for deleting a file from dropbox
    /// </summary>
    public class DeleteRemoteFileJob : RemoteJob
    {
        public string CurrentRev { get; set; }

        public DropboxMetadata RemoteMetadata { get; set; }

        public override int Priority => IsGridSet ? 4 : 3;

        public override string Description => "Delete remote file: " + Path;

        public DeleteRemoteFileJob(string path, string currentRev = null, DropboxMetadata currentMetadata = null)
        {
            Path = path;
            CurrentRev = currentRev;
            RemoteMetadata = currentMetadata;
        }

        public DeleteRemoteFileJob() { }


        /// <summary>
        /// Executes the job
        /// </summary>
        public override void Execute(RemoteJobExecutionContext context)
        {
            var task = context.DropboxClient.DeleteFile(Path.ToDropboxPath(), context.CancellationToken);

            try
            {
                // Wait wraps client failures in AggregateException. Cancellation surfaces as
                // OperationCanceledException and is not caught here.
                task.Wait(context.CancellationToken);
            }
            catch (AggregateException e)
            {
                var ae = e.InnerException as ApiException<DeleteError>;

                if (ae != null && ae.ErrorResponse.IsPathLookup && ae.ErrorResponse.AsPathLookup.Value.IsNotFound)
                {
                    //  Permit error:  Remote file has been deleted by another client

                    context.FileState.FilesDictionary.Remove(Path.ToLocalPath());
                    return;
                }
                    
                throw;
            }
        }
    }
}
