using System;
using System.Threading;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    /// <summary>
    /// Runs the synchroniser's jobs one at a time. A job that has run leaves its queue (after
    /// <see cref="SynchronisationJob.OnRemoveFromQueue"/>); so does one cancelled because a local change to its file
    /// superseded it. A job that fails, or is stopped by the synchroniser's own cancellation, stays queued and its
    /// exception is passed on.
    /// </summary>
    public class DropboxJobExecutor
    {
        private readonly object _lockObject;
        private readonly CancellationToken _cancellationToken;

        private SynchronisationJob _currentJob;
        private CancellationTokenSource _currentJobCancellation;

        public DropboxJobExecutor(object lockObject, CancellationToken cancellationToken)
        {
            _lockObject = lockObject;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Executes the job and takes it off the queue; true when the queue changed.
        /// </summary>
        public bool ExecuteJob<TJob>(TJob job, LockingCollection<TJob> queue, JobExecutionContext context, Action<CancellationToken> execute)
            where TJob : SynchronisationJob
        {
            var jobCancellation = CancellationTokenSource.CreateLinkedTokenSource(_cancellationToken);
            lock (_lockObject)
            {
                _currentJob = job;
                _currentJobCancellation = jobCancellation;
            }

            try
            {
                Logger.Instance.Info("Executing: " + job.Description);
                execute(jobCancellation.Token);
            }
            catch (Exception ex) when (ex.IsCancellation() && jobCancellation.IsCancellationRequested && !_cancellationToken.IsCancellationRequested)
            {
                Logger.Instance.Info("Cancelled, superseded by a local change: " + job.Description);
            }
            finally
            {
                lock (_lockObject)
                {
                    _currentJob = null;
                    _currentJobCancellation = null;
                }
                jobCancellation.Dispose();
            }

            lock (_lockObject)
            {
                if (!queue.Contains(job))
                    return false;

                job.OnRemoveFromQueue(context);
                queue.Remove(job);
                return true;
            }
        }

        /// <summary>
        /// Cancels the job being executed when it works on that path.
        /// </summary>
        public void CancelCurrentJobIfSupersededByLocalChangesTo(string path)
        {
            lock (_lockObject)
            {
                if (_currentJob != null && _currentJob.IsSupersededByLocalChangesTo(path))
                {
                    Logger.Instance.Info("Cancelling: " + _currentJob.Description);
                    _currentJobCancellation.Cancel();
                }
            }
        }
    }
}
