/*
 * Gathers local file-change notifications into a set of pending paths, wakes the sync loop through
 * a manual-reset event, and turns the differences between the local folder and the stored file
 * state into sync jobs. Event handlers drop paths that SyncFileFilter rejects and add the rest to
 * the pending set. WaitForChanges returns at once while paths are pending; otherwise it blocks on
 * the event. ApplyChanges runs under the global read-write lock and consumes the pending set. It
 * queues delete jobs for tracked files that have disappeared, and passes upload or move jobs for
 * new, newer or renamed files to a callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Settings;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking
{
    /// <summary>
    /// Tracks changes to the local file system since the last synchronisation.
    /// </summary>
    internal class LocalChangesTracker : ChangesTrackerBase
    {
        private readonly IArchiveFolder _folder;
        private readonly IDataStore _dataStore;
        /// <summary>
        /// Set by the event handlers and reset by WaitForChanges after it wakes.
        /// </summary>
        private readonly ManualResetEventSlim _resetEvent;
        private readonly UserViewModelBase _user;

        /// <summary>
        /// Holds paths reported since the last ApplyChanges. The comparison ignores case, so paths
        /// that differ only in case count once. Every access takes a lock on this set.
        /// </summary>
        private readonly HashSet<string> _watchedChanges;

        public LocalChangesTracker(IArchiveFolder folder, ILocalFileStateManager localFileStateManager, IFolderWatcher folderWatcher, UserViewModelBase user)
        {
            _folder = folder;
            _resetEvent = new(false);
            // Resolved from the global container. ApplyChanges uses it to read each candidate
            // file's current metadata from disk.
            _dataStore = ServiceContainer.GlobalInstance.GetService<IDataStore>();
            _user = user;

            _watchedChanges = new(StringComparer.OrdinalIgnoreCase);

            // Each handler is registered together with its matching detach delegate, so the base
            // class receives both halves of every subscription.
            AddDisposableEventHandler<EventHandler<string>>(x => localFileStateManager.LocalFileDeleted += x, x => localFileStateManager.LocalFileDeleted -= x, OnResetEvent);
            AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => folderWatcher.Changed += x, x => folderWatcher.Changed -= x, OnResetEvent);
            AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<string>>>(x => folderWatcher.Renamed += x, x => folderWatcher.Renamed -= x, OnResetEvent);
            // A folder deletion records no path and only wakes the loop. The files inside it are
            // then found by the missing-file scan in ApplyChanges, which does not depend on the
            // pending set.
            AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => folderWatcher.FolderDeleted += x, x => folderWatcher.FolderDeleted -= x, OnFolderChangedResetEvent);
        }

        /// <summary>
        /// The event is set only when the path is newly added. A repeat report of a path that is
        /// already pending does nothing, because the earlier signal is still standing.
        /// </summary>
        private void OnResetEvent(object sender, string e)
        {
            if (SyncFileFilter.Include(e, _user))
            {
                lock (_watchedChanges)
                {
                    if (_watchedChanges.Add(e))
                    {
                        _resetEvent.Set();
                    }
                }
            }
        }
        private void OnResetEvent(object sender, FileEventArgs e) => OnResetEvent(sender, e.Name);

        private void OnResetEvent(object sender, ValueChangedEventArgs<string> e) => OnResetEvent(sender, e.NewValue);

        private void OnFolderChangedResetEvent(object sender, FileEventArgs e) => _resetEvent.Set();

        /// <summary>
        /// Always returns true. A cancelled token makes the wait throw instead of returning.
        /// </summary>
        protected override bool WaitForChanges(CancellationToken cancellationToken)
        {
            lock (_watchedChanges)
            {
                if (_watchedChanges.Count > 0)
                {
                    return true;
                }
            }

            _resetEvent.Wait(cancellationToken);
            // Resetting here makes the next call block. A path reported between the wait and this
            // reset is not lost, because it stays in _watchedChanges and the next call returns at
            // the count check.
            _resetEvent.Reset();

            return true;
        }

        /// <summary>
        /// Returns true when at least one delete job was added to context.RemoteQueue or at least
        /// one update job was passed to addRemoteJobCallback.
        /// </summary>
        public bool ApplyChanges(DropboxSettings context, ILocalFileStateManager localFileStateManager, Action<RemoteJob> addRemoteJobCallback)
        {
            bool uploadChanges = false;
            using (GlobalReadWriteLock.Acquire())
            {
                Dictionary<string, IArchiveEntry> archiveEntries = SyncFileFilter.GetEntriesRecursive(_folder, _user).ToDictionary(x => x.FullName, StringComparer.OrdinalIgnoreCase);
                // Returns false early when the only included entry is GridSetsInfo.info and it has
                // no recorded revision, as in a folder holding just that file. The missing-file
                // scan is skipped, the pending set is kept, and HasChanges is not cleared.
                if (archiveEntries.Count == 1 && archiveEntries.Values.Single().Name == "GridSetsInfo.info" && context.FileState.GetRev(archiveEntries.Values.Single().FullName) == null)
                {
                    return uploadChanges;
                }

                // Check for deleted files, and create deleted jobs if currently missing
                foreach (KeyValuePair<string, FileMetadata> missingFile in context.FileState.FilesDictionary.Where(x => !archiveEntries.ContainsKey(x.Key) && x.Value.UtcDateLocallyDeleted == default).ToList())
                {
                    // The path is skipped when a queued job that cannot run yet reports that it is
                    // superseded by local changes to that path. That job is left to deal with the
                    // path.
                    if (context.LocalQueue.Where(x => !x.CanExecute(localFileStateManager)).Any(x => x.IsSupersededByLocalChangesTo(missingFile.Key)))
                    {
                        continue;
                    }

                    Logger.Instance.InfoFormat("Detected deleted local file: {0}", missingFile.Key);
                    string missingFileRev = context.FileState.GetRev(missingFile.Key);
                    // Stamping the deletion date makes the Where filter above exclude this entry
                    // on later passes, so each disappearance queues only one delete job. The
                    // revision is read before the metadata is updated.
                    missingFile.Value.UtcDateLocallyDeleted = DateTime.UtcNow;
                    context.FileState.SetMetadata(missingFile.Value);

                    context.RemoteQueue.Add(new DeleteRemoteFileJob(missingFile.Key, missingFileRev, missingFile.Value.RemoteMetadata));
                    uploadChanges = true;
                }

                // Get a copy of the string values for the _watchedChanges to mitigate changes while enumerating
                IEnumerable<IArchiveEntry> changes = archiveEntries.Values;
                lock (_watchedChanges)
                {
                    // When nothing is pending, changes keeps every archive entry and the whole
                    // tree is checked. This happens, for example, after a folder-deletion wake.
                    if (_watchedChanges.Count > 0)
                    {
                        // Only get entry values where _watchedChanges can be found in archiveEntries
                        changes = _watchedChanges.Where(archiveEntries.ContainsKey).Select(x => archiveEntries[x]).ToList();
                        // Pending paths that no longer exist in the archive are dropped here,
                        // because their removal is covered by the missing-file scan. A path
                        // reported after the clear stays pending for the next pass.
                        _watchedChanges.Clear();
                    }
                }

                foreach (IArchiveEntry fileInfo in changes)
                {
                    FileMetadata localMetadata = context.FileState.GetMetadata(fileInfo.FullName);
                    //each file needs rev, path, size and last modified

                    FileMetadata fileMetadata = _dataStore.GetMetadata(Path.Combine(_folder.FullName, fileInfo.FullName), out _);

                    // An entry whose metadata the data store cannot supply produces no job.
                    if (fileMetadata != null)
                    {
                        // The path is replaced with the archive-relative name so that the rename
                        // check below compares it against the stored path.
                        fileMetadata.Path = fileInfo.FullName;
                        string remoteRev = localMetadata?.RemoteMetadata?.Rev;
                        bool jobRequired = false;
                        DropboxMetadata oldRemoteMetadata = null;
                        FileMetadata newLocalMetadata = null;
                        bool isMove = false;
                        var previousLocalPath = fileInfo.FullName;

                        // The branches are tested in order: new, then newer, then moved. A file
                        // that was both modified and renamed takes the update branch, so isMove
                        // stays false. For example, a stored time of 10:00 and a disk time of
                        // 10:05 is treated as an update.
                        if (localMetadata == null)
                        {
                            //new file
                            Logger.Instance.InfoFormat("Detected new local file: {0}", fileInfo.FullName);
                            context.FileState.SetMetadata(fileMetadata);
                            newLocalMetadata = fileMetadata;
                            jobRequired = true;
                        }
                        else if (localMetadata.UtcDateModified < fileMetadata.UtcDateModified)
                        {
                            //updated file
                            Logger.Instance.InfoFormat("Detected updated local file: {0}", fileInfo.FullName);
                            localMetadata.Size = fileMetadata.Size;
                            localMetadata.UtcDateModified = fileMetadata.UtcDateModified;
                            oldRemoteMetadata = localMetadata.RemoteMetadata;
                            // Clearing RemoteMetadata marks the local copy as not matching any
                            // remote version. The old value goes to the job as oldRemoteMetadata.
                            localMetadata.RemoteMetadata = null;
                            newLocalMetadata = localMetadata;
                            jobRequired = true;
                        }
                        else if (localMetadata.Path != fileMetadata.Path)
                        {
                            //renamed file
                            Logger.Instance.InfoFormat("Detected renamed local file: {0}", fileInfo.FullName);
                            isMove = true;
                            // The job later uses the stored path as the source of the move.
                            previousLocalPath = localMetadata.Path;
                            oldRemoteMetadata = localMetadata.RemoteMetadata;
                            localMetadata.RemoteMetadata = null;
                            newLocalMetadata = localMetadata;
                            jobRequired = true;
                        }

                        if (jobRequired)
                        {
                            // The flag is set when the size exceeds 52428800.
                            newLocalMetadata.IsLarge = newLocalMetadata.Size > 52428800;
                            UpdateRemoteFileJob updateRemoteFileJob = new(previousLocalPath, fileInfo.FullName, isMove, remoteRev, oldRemoteMetadata);
                            // A job is only forwarded when IsEffective accepts it. The metadata
                            // changes made above stay in the file state even when the job is
                            // rejected.
                            if (updateRemoteFileJob.IsEffective(context.FileState))
                            {
                                addRemoteJobCallback(updateRemoteFileJob);
                                uploadChanges = true;
                            }
                        }
                    }
                }

                // Reached only after a full pass. The early return above leaves HasChanges
                // unchanged.
                HasChanges = false;
            }

            return uploadChanges;
        }
    }
}
