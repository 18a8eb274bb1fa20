/*
 * Keeps the user's 'local file too large' notifications in step with the gridsets on disk. The
 * constructor subscribes to the synchronised folder watcher's Changed and Renamed events through
 * disposable handlers, so disposing the manager removes them. It then computes the alerts once.
 * Each recompute asks the Dropbox manager which gridsets under "Grid Sets" are large, then clears
 * and rebuilds the matching notifications under a lock.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.GridSetServices;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    /// <summary>
    /// This class manages the user's gridsets which exceed the Dropbox file size limit.
    /// </summary>
    sealed class LargeFileManager : DisposableBase
    {
        private readonly UserServices _userServices;
        /// <summary>
        /// Guards the clear-and-refill of notifications, so two overlapping updates cannot
        /// interleave their remove and add steps.
        /// </summary>
        private readonly object _lockObject =  new object();

        public LargeFileManager(UserServices userServices)
        {
            _userServices = userServices;

            {
                var syncFolderWatcher = userServices.SynchronisedFolderWatcher;

                AddDisposableEventHandler<EventHandler<FileEventArgs>>(
                    x => syncFolderWatcher.Changed += x,
                    x => syncFolderWatcher.Changed -= x,
                    OnLocalFileChanged
                );
                AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<string>>>(
                    x => syncFolderWatcher.Renamed += x,
                    x => syncFolderWatcher.Renamed -= x,
                    OnLocalFileRenamed
                );
            }

            UpdateLargeFileAlerts();
        }

        private void OnLocalFileChanged(object sender, FileEventArgs e)
        {
            // Only changes to gridset files matter here; changes to other file types leave the
            // alerts as they are.
            if (e.FileFilter == FileType.GridSet)
            {
                UpdateLargeFileAlerts();
            }
        }

        /// <summary>
        /// Renames carry no file type here, so every rename triggers a full recompute.
        /// </summary>
        private void OnLocalFileRenamed(object sender, ValueChangedEventArgs<string> e)
        {
            UpdateLargeFileAlerts();
        }

        private void UpdateLargeFileAlerts()
        {
            try
            {
                // Avoid enumeration while under the lock
                var largeFilePaths = _userServices.UserGridSets.GetGridSets()
                    .Where(g => _userServices.DropboxManager.IsLarge(Path.Combine("Grid Sets", g.Name)))
                    .Select(g => g.DisplayName)
                    .ToArray();

                lock (_lockObject)
                {
                    var notifications = GridApp.User.Notifications;
                    // Removing every LocalFileTooLarge entry first drops alerts for gridsets that
                    // shrank, were renamed or were deleted. If no gridset is large, no alert
                    // remains.
                    notifications.Remove(NotificationType.LocalFileTooLarge);

                    foreach (var fileName in largeFilePaths)
                    {
                        // Entries are keyed by display name with an empty value, so two large
                        // gridsets that share a display name produce one alert.
                        notifications[NotificationType.LocalFileTooLarge, fileName] = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only file-access failures are logged and swallowed, so neither construction nor
                // a watcher event fails on them. Every other exception is rethrown.
                if (PersisterExceptionHandler.IsFileException(ex))
                {
                    Logger.Instance.WarnFormat("Failed to update large file alerts: {0}", ex);
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
