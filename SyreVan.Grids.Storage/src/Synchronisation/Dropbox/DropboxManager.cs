/*
 * Coordinates Dropbox synchronisation for one user. It owns the remote and local job queues and
 * the lists of transfers in progress, and it builds a new DropboxSynchroniser, handing it this
 * manager, each time sync restarts. A restart comes from RestartSync or a settings change and goes
 * through a SingleTask: the work delegate tears down the old synchroniser and checks or disables
 * the access token, then the completion delegate creates a new synchroniser if the user is still
 * connected. OnStateChanged and RaiseRemoteFileEvent keep the in-progress lists that
 * GetRemoteFileSyncState and IsSynchronising read. Local saves and closes, and connectivity
 * changes, are forwarded to the current synchroniser or turned into IsWaitingChanged.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Util;
using SyreVan.IO;
using SyreVan.Net;
using SyreVan.Services;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    using IO = System.IO;

    public class DropboxManager : DisposableBase, IDropboxManager
    {
        #region Fields

        private readonly UserViewModelBase _user;
        private readonly DropboxClient _dropboxClient;
        private readonly IConnectivityMonitor _connectivityMonitor;
        private readonly IDispatcher _dispatcher;
        private readonly IArchiveFolder _synchronisedFolder;
        private readonly ILocalFileStateManager _localFileStateManager;

        /// <summary>
        /// Built over the RemoteQueue and LocalQueue collections of the user's DropboxSettings, and
        /// every synchroniser created by the factory is handed these same wrappers.
        /// </summary>
        private readonly LockingCollection<RemoteJob> _remoteQueue;
        private readonly LockingCollection<LocalJob> _localQueue;

        /// <summary>
        /// Names of transfers in progress, kept by OnStateChanged. Queries compare only the
        /// file-name part, so entries with the same name in different folders all match one query.
        /// </summary>
        private readonly LockingCollection<string> _currentDownloads;
        private readonly LockingCollection<string> _currentUploads;

        /// <summary>
        /// Captures the settings and folder watcher given to the constructor, so each restart
        /// builds a fresh synchroniser with the same collaborators.
        /// </summary>
        private readonly Func<DropboxSynchroniser> _createDropboxSynchroniser;
        private readonly SingleTask _restartingSynchroniserTask;

        /// <summary>
        /// Null after a restart has disposed the old instance and before the completion delegate
        /// runs, and also stays null when the user is not connected. Every reader checks for null
        /// first.
        /// </summary>
        private DropboxSynchroniser _dropboxSynchroniser;

        private bool _hasSynchronised;

        #endregion Fields

        #region Constructors

        public DropboxManager(
            UserViewModelBase user,
            IArchiveFolder synchronisedFolder,
            ILocalFileStateManager localFileStateManager,
            IFolderWatcher folderWatcher,
            Action unauthorizedNotification)
        {
            _user = user;
            _synchronisedFolder = synchronisedFolder;
            _localFileStateManager = localFileStateManager;
            _connectivityMonitor = ServiceContainer.GlobalInstance.GetService<IConnectivityMonitor>();
            _dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

            var settings = user.Accounts.DropboxSettings;

            _remoteQueue = AddDisposable(new LockingCollection<RemoteJob>(settings.RemoteQueue));
            _localQueue = AddDisposable(new LockingCollection<LocalJob>(settings.LocalQueue));
            _currentDownloads = AddDisposable(new LockingCollection<string>(new System.Collections.ObjectModel.Collection<string>()));
            _currentUploads = AddDisposable(new LockingCollection<string>(new System.Collections.ObjectModel.Collection<string>()));

            // Remote users start as false. Other users start as true when a cursor is saved or any
            // synchronised file exists. The field is set directly, so no HasSynchronisedChanged
            // event is raised during construction.
            _hasSynchronised = !user.IsRemoteUser && (!string.IsNullOrEmpty(settings.Cursor) || GetSynchronisedFiles().Any());

            _dropboxClient = new DropboxClient(user, unauthorizedNotification);

            _createDropboxSynchroniser = () => new DropboxSynchroniser(
                this,
                _dropboxClient,
                settings,
                _user,
                _remoteQueue,
                _localQueue,
                _localFileStateManager,
                _synchronisedFolder,
                () => user.SaveLocal(),
                _connectivityMonitor,
                folderWatcher);

            _restartingSynchroniserTask = new SingleTask(
                () =>
                {
                    Restarting?.Invoke(this, EventArgs.Empty);

                    // The old synchroniser is disposed and cleared before the token work, so the
                    // save and close handlers do nothing while the restart runs.
                    if (_dropboxSynchroniser != null)
                    {
                        _dropboxSynchroniser.Dispose();
                        _dropboxSynchroniser = null;
                    }

                    _user.WaitForSync(true);

                    // This only runs when credentials are stored. A connected user has the
                    // connection checked, and otherwise the token is disabled. Both calls block
                    // this task until they finish.
                    if (_user.Accounts.DropboxSettings.HasCredentials)
                    {
                        if (_user.IsConnectedToDropboxAccount)
                        {
                            _dropboxClient.CheckConnection().Wait();
                        }
                        else
                        {
                            _dropboxClient.DisableAccessToken().Wait();
                        }
                    }
                },
                t =>
                {
                    // The connection state is read again after the checks. If the user is not
                    // connected, no synchroniser is created, which leaves IsOffline false and the
                    // handlers inert. IsWaitingChanged is raised in both cases.
                    if (_user.IsConnectedToDropboxAccount)
                    {
                        _dropboxSynchroniser = _createDropboxSynchroniser();
                    }

                    RaiseIsWaitingChanged();
                },
                null);

            // Each subscription is registered with its unsubscribe action, so all four handlers
            // are detached when the manager is disposed.
            AddDisposableEventHandler(
                x => settings.DropboxSettingsChanged += x,
                x => settings.DropboxSettingsChanged -= x,
                OnDropboxSettingsChanged);

            AddDisposableEventHandler<EventHandler<string>>(
                x => localFileStateManager.LocalFileSaving += x,
                x => localFileStateManager.LocalFileSaving -= x,
                OnLocalFileSaving);

            AddDisposableEventHandler(
                x => localFileStateManager.LocalFileClosed += x,
                x => localFileStateManager.LocalFileClosed -= x,
                OnLocalFileClosed);

            AddDisposableEventHandler(
                x => _connectivityMonitor.ConnectivityChanged += x,
                x => _connectivityMonitor.ConnectivityChanged -= x,
                OnConnectivityChanged);
        }

        #endregion Constructors

        #region Methods (Public)

        public IEnumerable<IArchiveEntry> GetSynchronisedFiles() => SyncFileFilter.GetEntriesRecursive(_synchronisedFolder, _user);

        /// <summary>
        /// The fault flag and both sync notifications are cleared before the restart is requested,
        /// so the UI does not keep showing a failure from the previous run.
        /// </summary>
        public void RestartSync()
        {
            IsFaulted = false;
            _user.Notifications[NotificationType.SyncFailed] = null;
            _user.Notifications[NotificationType.SyncFull] = null;
            _restartingSynchroniserTask.TryStartTask();
        }

        /// <summary>
        /// Sets the given notification to an empty string, which RestartSync later resets to null.
        /// </summary>
        public void MarkFaulted(NotificationType notificationType)
        {
            IsFaulted = true;
            _user.Notifications[notificationType] = string.Empty;
            RaiseIsWaitingChanged();
        }

        #endregion Methods (Public)

        #region Methods (Event Handling)

        private void OnDropboxSettingsChanged(
            object sender,
            EventArgs e)
        {
            RestartSync();
        }

        private void OnLocalFileSaving(
            object sender,
            string fileName)
        {
            // Before a local save, any synchroniser jobs on that path are cancelled. Nothing
            // happens if no synchroniser exists.
            _dropboxSynchroniser?.CancelJobsAffectingPath(fileName);
        }

        private void OnLocalFileClosed(
            object sender,
            EventArgs e)
        {
            _dropboxSynchroniser?.RunLocalJobs(false);
        }

        private void OnConnectivityChanged(
            object sender,
            EventArgs e)
        {
            RaiseIsWaitingChanged();
        }

        #endregion Methods (Event Handling)

        #region IDropboxManager Members

        #region Events

        public event EventHandler Restarting;

        public event EventHandler IsWaitingChanged;

        public event EventHandler HasSynchronisedChanged;

        public event EventHandler<FileEventArgs> RemoteFileEvent;

        #endregion Events

        #region Methods

        /// <summary>
        /// The states are checked in a fixed order: active download, active upload, queued
        /// download, queued upload, postponed local update, then Large. For example, a name that is
        /// both being downloaded and queued for download reports Downloading. Matching uses the
        /// file name only, with plain string equality. A user who is not connected always gets
        /// None.
        /// </summary>
        public FileSyncState GetRemoteFileSyncState(string fileName)
        {
            if (_user.IsConnectedToDropboxAccount)
            {
                if (_currentDownloads.Any(x => IO.Path.GetFileName(x).Equals(fileName)))
                {
                    return FileSyncState.Downloading;
                }
                else if (_currentUploads.Any(x => IO.Path.GetFileName(x).Equals(fileName)))
                {
                    return FileSyncState.Uploading;
                }
                else if (_remoteQueue.Any(x => x is DownloadRemoteFileJob && IO.Path.GetFileName(x.Path).Equals(fileName)))
                {
                    return FileSyncState.PendingDownload;
                }
                else if (_remoteQueue.Any(x => x is UpdateRemoteFileJob && IO.Path.GetFileName(x.Path).Equals(fileName)))
                {
                    return FileSyncState.PendingUpload;
                }
                else if (_localQueue.OfType<UpdateLocalFileJob>().Any(x => IO.Path.GetFileName(x.Path).Equals(fileName)))
                {
                    return FileSyncState.PostponeUpdate;
                }
                else if (IsLarge(fileName))
                {
                    return FileSyncState.Large;
                }
            }
            return FileSyncState.None;
        }

        /// <summary>
        /// Returns false when the user is not connected or when no metadata is stored for the name.
        /// </summary>
        public bool IsLarge(string fileName) => (_user.IsConnectedToDropboxAccount) ? _user.Accounts.DropboxSettings.FileState.GetMetadata(fileName)?.IsLarge ?? false : false;

        #endregion Methods

        #region Properties

        public bool HasSynchronised
        {
            get
            {
                return _hasSynchronised;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if (_hasSynchronised != value)
                {
                    _hasSynchronised = value;
                    HasSynchronisedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsSynchronising
        {
            get
            {
                // Offline reports false even when jobs are queued.
                if (IsOffline) return false;

                // The synchroniser is read once, so the null check and the IsBusy read use the
                // same instance even if a restart swaps the field.
                var d = _dropboxSynchroniser;
                return
                    _currentDownloads.Any() ||
                    _currentUploads.Any() ||
                    _remoteQueue.Any() ||
                    _localQueue.Any() ||
                    d?.IsBusy == true;
            }
        }

        /// <summary>
        /// Any queued job counts as waiting, whether or not the device is online.
        /// </summary>
        public bool IsWaiting => _remoteQueue.Any() || _localQueue.Any();        

        public bool IsWaitingForConnection => _dropboxSynchroniser?.IsWaitingForConnection == true;

        /// <summary>
        /// This is false whenever no synchroniser exists. For example, while a restart is running
        /// with the network down, IsOffline is false.
        /// </summary>
        public bool IsOffline => _dropboxSynchroniser != null && (IsWaitingForConnection || !_connectivityMonitor.Connected);

        public bool IsFaulted { get; private set; }

        /// <summary>
        /// Only uploads and remote deletes count as outbound. Queued downloads do not.
        /// </summary>
        public bool HasPendingOutboundChanges => _remoteQueue.Any(x => x is UpdateRemoteFileJob || x is DeleteRemoteFileJob);

        /// <summary>
        /// Yields the bare file names of queued downloads whose paths pass
        /// GridSet.IsGridSetFileName.
        /// </summary>
        public IEnumerable<string> PendingGridSets => _remoteQueue
            .OfType<DownloadRemoteFileJob>().Where(x => GridSet.IsGridSetFileName(x.Path))
            .Select(x => IO.Path.GetFileName(x.Path));

        public void OnStateChanged(string fileName, FileSyncState state)
        {
            // Downloading and Downloaded add and remove entries in the download list. Uploading
            // and None do the same for the upload list. Any other state changes neither list.
            switch (state)
            {
                case FileSyncState.Downloading:
                    if (!_currentDownloads.Contains(fileName))
                        _currentDownloads.Add(fileName);
                    break;

                case FileSyncState.Downloaded:
                    _currentDownloads.Remove(fileName);
                    break;

                case FileSyncState.Uploading:
                    _currentUploads.Add(fileName);
                    break;

                case FileSyncState.None:
                    _currentUploads.Remove(fileName);
                    break;

                case FileSyncState.PendingDownload:
                case FileSyncState.PendingUpload:
                    break;
            }
        }

        public void RaiseRemoteFileEvent(string fileName, FileSyncState state)
        {
            // The lists are updated at once on the calling thread, while the event itself is
            // queued to the UI thread. The handler captured here is the one invoked, even if
            // subscriptions change before it runs.
            OnStateChanged(fileName, state);

            var handler = RemoteFileEvent;
            if (handler != null)
            {
                _dispatcher.QueueOnUIThread(() => handler(this, new FileEventArgs(state, SyncFileFilter.GetFileType(fileName), fileName)), InvokePriority.Normal);
            }
        }

        public void RaiseIsWaitingChanged()
        {
            IsWaitingChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion Properties

        #endregion IDropboxManager Members

        #region DisposableBase Overrides

        /// <summary>
        /// The synchroniser is disposed by hand because the restart task replaces it, so it is not
        /// among the registered disposables.
        /// </summary>
        protected override void OnDispose()
        {
            if (_dropboxSynchroniser != null) _dropboxSynchroniser.Dispose();
            base.OnDispose();
        }

        #endregion DisposableBase Overrides
    }
}
