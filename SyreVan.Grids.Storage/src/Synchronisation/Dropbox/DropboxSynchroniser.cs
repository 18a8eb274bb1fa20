#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dropbox.Api;
using Dropbox.Api.Files;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.Net;

#endregion Using Directives

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    #region DropboxFileSynchroniser

    /// <summary>
    /// DropboxFileSynchroniser is used to synchronise a grid set folder with a dropbox account.. When started, the
    /// synchroniser will sync any changes (if any) from the passed in folder to the dropbox account, and sync any
    /// changes to the dropbox account to the folder.
    /// </summary>
    /// <remarks>
    /// When running, the synchroniser monitors the folder for changes and monitors the dropbox account. Any changes to
    /// the folder result in the changed file being uploaded to the dropbox account. Any changes to the dropbox account
    /// result in the changes being downloaded to the folder.
    /// 
    /// While running, if the synchroniser loses connection to the internet, it will wait and then retry a short while
    /// later.  
    /// </remarks>
    public class DropboxSynchroniser : DisposableBase
    {
        #region Private Fields

        private readonly object _lockObject = new object();

        private readonly IDropboxManager _dropboxManager;
        private readonly IDropboxClient _client;
        private readonly DropboxSettings _settings;
        private readonly LockingCollection<RemoteJob> _remoteQueue;
        private readonly LockingCollection<LocalJob> _localQueue;
        private readonly ILocalFileStateManager _localFileStateManager;
        private readonly IArchiveFolder _gridSetFolder;
        private readonly Action _saveUserSettingsCallback;
        private readonly IConnectivityMonitor _connectivityMonitor;
        private readonly RemoteChangesTracker _remoteChangesTracker;
        private readonly LocalChangesTracker _localChangesTracker;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly DropboxJobExecutor _jobExecutor;

        private bool _isBusy;
        private bool _isWaitingForConnection;

        #endregion Private Fields

        #region Public Properties

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    _dropboxManager.RaiseIsWaitingChanged();
                }
            }
        }

        public bool IsWaitingForConnection
        {
            get { return _isWaitingForConnection; }
            private set
            {
                if (_isWaitingForConnection != value)
                {
                    _isWaitingForConnection = value;
                    _dropboxManager.RaiseIsWaitingChanged();
                }
            }
        }

        #endregion Public Properties

        /// <summary>
        /// When an instance of DropboxSynchroniser is created, the folder structure on the local folder and the folder
        /// structure on the remote account are analysed to generate a set of jobs. These jobs are executed as part of
        /// the OnConnect. Additional jobs are generated for files that are changed whilst the synchroniser is running.
        /// </summary>
        public DropboxSynchroniser(IDropboxManager dropboxManager, IDropboxClient client, DropboxSettings settings, UserViewModelBase user, LockingCollection<RemoteJob> remoteQueue, LockingCollection<LocalJob> localQueue, ILocalFileStateManager localFileStateManager, IArchiveFolder gridSetFolder, Action saveUserSettingsCallback, IConnectivityMonitor connectivityMonitor, IFolderWatcher folderWatcher)
        {
            _dropboxManager = dropboxManager;
            _client = client;
            _settings = settings;
            _remoteQueue = remoteQueue;
            _localQueue = localQueue;
            _localFileStateManager = localFileStateManager;
            _gridSetFolder = gridSetFolder;
            _saveUserSettingsCallback = saveUserSettingsCallback;
            _connectivityMonitor = connectivityMonitor;
            _cancellationTokenSource = new CancellationTokenSource();

            _remoteChangesTracker = new RemoteChangesTracker(_client, user);
            _localChangesTracker = AddDisposable(new LocalChangesTracker(_gridSetFolder, localFileStateManager, folderWatcher, user));

            foreach (var remoteJob in _remoteQueue)
                remoteJob.OnAddToQueue(CreateRemoteJobExecutionContext(_cancellationTokenSource.Token));

            _jobExecutor = new DropboxJobExecutor(_lockObject, _cancellationTokenSource.Token);

            Task.Factory.StartNew(() => DoWork(_cancellationTokenSource), _cancellationTokenSource.Token).ContinueWith(t => dropboxManager.MarkFaulted(NotificationType.SyncFailed), TaskContinuationOptions.OnlyOnFaulted);
        }

        public void RunLocalJobs(bool saveUserSettings)
        {
            lock (_lockObject)
            {
                var jobs = _localQueue.Where(x => x.CanExecute(_localFileStateManager)).ToList();

                var postponedJobs = _localQueue.Except(jobs);

                foreach (var job in jobs)
                {
                    if (_jobExecutor.ExecuteJob(job, _localQueue, CreateJobExecutionContext(), token => job.Execute(CreateJobExecutionContext())))
                        saveUserSettings = true;
                }

                foreach (var j in postponedJobs)
                    _dropboxManager.RaiseRemoteFileEvent(j.Path, FileSyncState.PostponeUpdate);

                if (saveUserSettings)
                    _saveUserSettingsCallback();
            }
        }


        #region Synchronisation and Monitoring

        /// <summary>
        /// This method synchronises and the co-ordinates asynchronous change monitoring.  Most of the change monitoring
        /// and synchronisation is delegated to <see cref="RemoteChangesTracker"/>, <see cref="LocalChangesTracker"/> and
        /// <see cref="DropboxJobExecutor"/>.
        /// </summary>
        /// <param name="cts">
        /// This method runs until <see cref="DropboxSynchroniser"/> is disposed.  The <see cref="CancellationTokenSource"/>
        /// is used to allow cancellation of internet requests.
        /// </param>
        private void DoWork(CancellationTokenSource cts)
        {
            Task localMonitoringTask = null;
            Task remoteMonitoringTask = null;

            try
            {
                while (!cts.IsCancellationRequested && !_dropboxManager.IsFaulted)
                {
                    RemoteJob remoteJob;

                    IsBusy = true;

                    if (WaitForInternetConnectivity(cts.Token))
                    {
                        if (_localChangesTracker.HasChanges)
                        {
                            lock (_lockObject)
                            {
                                if (_localChangesTracker.ApplyChanges(_settings, _localFileStateManager, j => AddRemoteJob(j, cts.Token)))
                                    _saveUserSettingsCallback();
                            }
                        }

                        if (_remoteChangesTracker.HasChanges)
                        {
                            //  Detect remote changes

                            List<RemoteJob> jobs;

                            if (!_remoteChangesTracker.ApplyChanges(_settings, cts.Token, out jobs, _dropboxManager))
                                continue;

                            //  Apply changes

                            lock (_lockObject)
                            {
                                foreach (var j in jobs)
                                    AddRemoteJob(j, cts.Token);

                                _saveUserSettingsCallback();
                            }

                            if (_dropboxManager.IsFaulted)
                                continue;
                        }

                        //  Start background operations in anticipation of any changes.  If one of these tasks
                        //  faults (due to an exception,) we will detect that and fail out.

                        if (localMonitoringTask?.IsFaulted == true || remoteMonitoringTask?.IsFaulted == true)
                        {
                            if (localMonitoringTask?.IsFaulted == true)
                                Logger.Instance.ErrorFormat("Error while checking for local changes: {0}", localMonitoringTask.Exception);

                            if (remoteMonitoringTask?.IsFaulted == true)
                                Logger.Instance.ErrorFormat("Error while checking for remote changes: {0}", remoteMonitoringTask.Exception);

                            _dropboxManager.MarkFaulted(NotificationType.SyncFailed);
                            break;
                        }

                        if (localMonitoringTask == null || localMonitoringTask.IsCompleted)
                            localMonitoringTask = _localChangesTracker.WaitForChangesAsync(cts.Token);

                        if (remoteMonitoringTask == null || remoteMonitoringTask.IsCompleted)
                            remoteMonitoringTask = _remoteChangesTracker.WaitForChangesAsync(cts.Token);

                        do
                        {
                            //  Find a remote or combined job to execute

                            var finishedSyncingMarker = false;
                            remoteJob = _remoteQueue.OrderByDescending(j => j.Priority).FirstOrDefault();

                            if (remoteJob != null)
                            {
                                if (_jobExecutor.ExecuteJob(remoteJob, _remoteQueue, CreateJobExecutionContext(), token => remoteJob.Execute(CreateRemoteJobExecutionContext(token))))
                                    finishedSyncingMarker = true;
                            }

                            //  Execute any postponed local jobs

                            RunLocalJobs(finishedSyncingMarker);

                            if (_dropboxManager.IsFaulted)
                                break;
                        }
                        while (_remoteQueue.Any(j => j.Priority > 4));

                        if (_dropboxManager.IsFaulted)
                            break;

                        _dropboxManager.HasSynchronised = true;

                        //  If nothing to do, wait for some changes to happen

                        if (remoteJob == null)
                        {
                            IsBusy = false;

                            Task.WaitAny(new[] { localMonitoringTask, remoteMonitoringTask }, cts.Token);

                            if (localMonitoringTask.IsFaulted || remoteMonitoringTask.IsFaulted)
                            {
                                if (localMonitoringTask.IsFaulted)
                                    Logger.Instance.ErrorFormat("Error while checking for local changes: {0}", localMonitoringTask.Exception);

                                if (remoteMonitoringTask.IsFaulted)
                                    Logger.Instance.ErrorFormat("Error while checking for remote changes: {0}", remoteMonitoringTask.Exception);

                                _dropboxManager.MarkFaulted(NotificationType.SyncFailed);
                                break;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is ObjectDisposedException || ExceptionHelper.IsCancellation(ex))
                    return;

                Logger.Instance.ErrorFormat("Dropbox synchronisation aborted: {0}", ex);
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        private void AddRemoteJob(RemoteJob remoteJob, CancellationToken cancellationToken)
        {
            //  Remove download of the same remote revision we have.  For example:  We decide to download a remote file prior to that file being
            //  renamed - we will end up downloading the two different names.  

            var downloadRemoteFileJob = remoteJob as DownloadRemoteFileJob;

            if (downloadRemoteFileJob != null)
            {
                var updateJob = _remoteQueue.OfType<UpdateRemoteFileJob>().Where(j => j.CurrentRev == downloadRemoteFileJob.ServerMetadata.Rev).ToList();
                if (updateJob.Any())
                    return;
            }

            //  Remove any local or remote changes, superceded by remote updates.  Note that the revision may be null.  For example, download
            //  could be scheduled before upload, and therefore the revision may not be known.

            var updateRemoteFileJob = remoteJob as UpdateRemoteFileJob;
            var deleteRemoteFileJob = remoteJob as DeleteRemoteFileJob;

            var downloadRemoteJob = remoteJob as DownloadRemoteFileJob;

            if (downloadRemoteJob?.ServerMetadata != null && downloadRemoteJob.IsGridSetsInfo)
            {
                var updateRemoteFileJobQueued = _remoteQueue.OfType<UpdateRemoteFileJob>().FirstOrDefault(j => j.IsGridSetsInfo);

                if (updateRemoteFileJobQueued != null && updateRemoteFileJobQueued.CurrentRev == null)
                {
                    updateRemoteFileJobQueued.CurrentRev = downloadRemoteJob.ServerMetadata.Rev;
                    return;
                }
            }

            if (updateRemoteFileJob != null || deleteRemoteFileJob != null)
            {
                var supercededRemoteJobs = _remoteQueue.Where(x => x.IsSupersededByLocalChangesTo(remoteJob.Path)).ToList();

                foreach (var supercededRemoteJob in supercededRemoteJobs)
                {
                    if (updateRemoteFileJob != null)
                    {
                        var previousUploadJob = supercededRemoteJob as UpdateRemoteFileJob;

                        if (previousUploadJob != null)
                        {
                            updateRemoteFileJob.CurrentRev = previousUploadJob.CurrentRev;
                            updateRemoteFileJob.RemoteMetadata = previousUploadJob.RemoteMetadata;
                            previousUploadJob.RemoteMetadata = null;
                        }

                        var previousDeleteJob = supercededRemoteJob as DeleteRemoteFileJob;

                        if (previousDeleteJob != null)
                        {
                            updateRemoteFileJob.CurrentRev = previousDeleteJob.CurrentRev;
                            updateRemoteFileJob.RemoteMetadata = previousDeleteJob.RemoteMetadata;
                            previousDeleteJob.RemoteMetadata = null;
                        }
                    }

                    //  Cancel the other job

                    supercededRemoteJob.OnRemoveFromQueue(CreateJobExecutionContext());
                    _remoteQueue.Remove(supercededRemoteJob);

                    Logger.Instance.Info("Superceded: " + supercededRemoteJob.Description);
                }

                //  Filesystem watcher will report unwanted events as a result of our download.  Remove the event

                var supercededLocalJobs = _localQueue.Where(x => x.IsSupersededByLocalChangesTo(remoteJob.Path)).ToList();

                foreach (var supercededLocalJob in supercededLocalJobs)
                {
                    supercededLocalJob.OnRemoveFromQueue(CreateJobExecutionContext());
                    _localQueue.Remove(supercededLocalJob);

                    Logger.Instance.Info("Superceded: " + supercededLocalJob.Description);
                }
            }

            //  Add the new job

            _remoteQueue.Add(remoteJob);
            remoteJob.OnAddToQueue(CreateRemoteJobExecutionContext(cancellationToken));
        }

        private bool WaitForInternetConnectivity(CancellationToken cancellationToken)
        {
            if (_connectivityMonitor.Connected)
            {
                IsWaitingForConnection = false;
                return true;
            }

            var retryInterval = TimeSpan.FromSeconds(5);

            if (!IsWaitingForConnection)
                Logger.Instance.Info(string.Format("Internet disconnected. Retrying every {0} seconds.", retryInterval.TotalSeconds));

            IsWaitingForConnection = true;

            Task.Delay(retryInterval, cancellationToken).Wait(cancellationToken);
            return _connectivityMonitor.Connected;
        }

        /// <summary>
        /// Addresses a race condition where a remote download was committed to disk after it had been superseded
        /// by a local change: if a file change is queued, cancel in-progress jobs.
        /// </summary>
        public void CancelJobsAffectingPath(string path)
        {
            _jobExecutor.CancelCurrentJobIfSupersededByLocalChangesTo(path);
        }

        private JobExecutionContext CreateJobExecutionContext()
        {
            return new JobExecutionContext(_settings.FileState, _gridSetFolder, _dropboxManager);
        }

        private RemoteJobExecutionContext CreateRemoteJobExecutionContext(CancellationToken token)
        {
            return new RemoteJobExecutionContext(_client, _settings.FileState, _gridSetFolder, _dropboxManager, j =>
                {
                    lock (_lockObject)
                    {
                        CancelJobsAffectingPath(j.Path);
                        _localQueue.Add(j);
                    }
                },
                token);
        }

        #region Cancellation

        protected override void OnDispose()
        {
            if (_cancellationTokenSource != null)
            {
                try
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                }
                catch (Exception ex)
                {
                    Logger.Instance.WarnFormat("Exception during Dropbox cancellation: {0}", ex.Message);
                }
            }


            base.OnDispose();
        }

        #endregion Cancellation
    }

    #endregion DropboxFileSynchroniser
}
