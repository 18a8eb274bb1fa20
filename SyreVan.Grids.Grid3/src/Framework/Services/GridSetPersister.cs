/*
 * Saves an edited grid set in two stages. It first writes a ".saving" archive in the temporary
 * grid set collection and renames that to the grid set's name on the UI thread. It then copies the
 * result into the user's grid set archive, keeping a ".bak" copy in the temp folder if that copy
 * fails. Encryption changes and conflicting copies give the grid set a new name before the copy.
 * The static fields _isSaving, _lastSavedGridSet and _lastSaveTime are set inside the save lock
 * and let WasRecentlySaved recognise a file change made by this save. CreateTemporaryCopy
 * refreshes the temp collection from the user's archive, and the retry helpers give writes and
 * renames three attempts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Services
{
    public static class GridSetPersister
    {
        /// <summary>
        /// Backups written after a failed copy use this extension, and CreateTemporaryCopy skips
        /// such entries so they survive the temp folder cleanup.
        /// </summary>
        private const string BackupFileExtension = ".bak";
        /// <summary>
        /// Shared by SaveGridSet and CreateFrozenGridViewModelClone, so a clone is never taken
        /// while a save is changing the grid set.
        /// </summary>
        private static readonly object _gridSetSaveLock = new object();
        /// <summary>
        /// True only while the locked body of SaveGridSet runs; WasRecentlySaved treats it as a
        /// recent save even before _lastSaveTime is known.
        /// </summary>
        private static bool _isSaving;
        /// <summary>
        /// Modification time of the last saved file, read in SaveGridSet's finally block; it is the
        /// DateTime default when no metadata was found.
        /// </summary>
        private static DateTime _lastSaveTime;
        /// <summary>
        /// Updated at every rename during a save, so it always holds the file's final name.
        /// </summary>
        private static string _lastSavedGridSet;

        /// <summary>
        /// Returns null when the grid set has no grid named gridName.
        /// </summary>
        public static ISupportsThumbnailGeneration CreateFrozenGridViewModelClone(this GridSetViewModel gridset, string gridName)
        {
            lock (_gridSetSaveLock)
            {
                return gridset.Grids.GetGrid(gridName)?.CreateFrozenClone();
            }
        }

        public static async Task<bool> TrySaveGridSetWithRetry(GridSetViewModel gridSetViewModel, GridEditorViewModelBase gridEditorViewModel = null)
        {
            // The bool is whatever PersisterExceptionHandler reports after SaveGridSet has thrown
            // and the user has been shown the translated retry prompt.
            return await PersisterExceptionHandler.TryActionWithRetry(
            () => SaveGridSet(gridSetViewModel, gridEditorViewModel),
            StringTranslator.T("Failed to save this grid set. Would you like to try again?", "Grid Editor Prompts"));
        }

        public static void SaveGridSet(GridSetViewModel gridSetViewModel, GridEditorViewModelBase gridEditorViewModel = null)
        {
            var gridSet = gridSetViewModel.StorageGridSet;
            if (gridSet.IsReadOnly)
            {
                // Read-only grid sets return silently, with no log entry and no saving
                // notification.
                return;
            }

            var userGridSets = GridApp.UserGridSets;

            Logger.Instance.Info($"Saving grid set \"{gridSetViewModel.Name}\"...");

            // The notification is raised before either lock is taken, with the path relative to
            // the user's collection.
            userGridSets.LocalFileStateManager.RaiseLocalFileSaving(userGridSets.GetRelativeGridSetPath(gridSet.Name));

            // The global read-write lock is always taken before _gridSetSaveLock.
            using (GlobalReadWriteLock.Acquire())
            {
                lock (_gridSetSaveLock)
                {
                    try
                    {
                        // This is set before any work, so the finally block reads the modification
                        // time of this grid set even if an early step throws.
                        _lastSavedGridSet = gridSet.Name;
                        _isSaving = true;
                        if (gridEditorViewModel != null)
                        {
                            // Thumbnails are cleaned up only when the save comes from an editor.
                            GridThumbnailStorage.CleanupThumbnails(gridSetViewModel);
                        }

                        // This is non-null when the encryption changes and holds the new file
                        // name; that name's extension also becomes the extension of the saving
                        // file.
                        var encryptionChange = gridSet.GetEncryptionChangeFileName();
                        // This is null unless the view model is flagged as a conflicting copy.
                        var conflictingCopyName = GetConflictingCopyName(userGridSets, gridSetViewModel, encryptionChange ?? gridSet.Name);
                        // Save the changes to the temporary gridset collection.
                        var tempGridSetsCollection = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.TemporaryGridSets);
                        // For example, DisplayName "Home" with the name "Home.gridset" gives
                        // "Home.saving.gridset".
                        var savingFileName = gridSet.DisplayName + ".saving" + Path.GetExtension(encryptionChange ?? gridSet.Name);
                        using (var archiveFolder = tempGridSetsCollection.CreateArchive(savingFileName))
                        {
                            // The current file format version is stamped before the save, so the
                            // written file always carries it.
                            gridSet.Settings.GridSetFileFormatVersion = GridSet.CurrentGridSetFileFormatVersion;
                            // Disposing archiveFolder at the end of the using block completes the
                            // saving file before CloseAndUpdateArchive renames it.
                            StorageContainerPersister.Save(gridSet, null, false, archiveFolder, null);
                        }

                        // If we're changing the grid set encryption, rename the grid set file on the disk before writing the file from the temp collection.
                        // This prevents 2 copies of the gridset file from existing with different encryption types.
                        // Do not rename the file if we are saving a conflicting copy, taking the new name into account.
                        if (encryptionChange != null && conflictingCopyName == null)
                        {
                            // GridSetsInfo is told about the rename before the old file is deleted
                            // from the user's archive.
                            userGridSets.GridSetsInfo.BeforeRename(new GridSetItem(gridSet.Name), encryptionChange);
                            userGridSets.DeleteGridSet(gridSet.Name, false);
                        }

                        // If we're changing the encryption or duping it as a conflict, change it now
                        if (encryptionChange != null || conflictingCopyName != null)
                        {
                            var oldName = gridSet.Name;
                            // The conflicting copy name takes precedence over the encryption name,
                            // and _lastSavedGridSet follows it so later checks look for the new
                            // file.
                            gridSet.Name = conflictingCopyName ?? encryptionChange;
                            _lastSavedGridSet = gridSet.Name;
                            Logger.Instance.Info($"Grid set name change from {oldName} to {gridSet.Name}");
                        }

                        // Get the newly saved copy of the grid set and copy it to the user's gridset collection
                        using (var tempFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.TemporaryGridSets))
                        {
                            // CloseAndUpdateArchive turns the saving file into the entry named
                            // gridSet.Name, which the read below expects to find.
                            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                            {
                                CloseAndUpdateArchive(tempGridSetsCollection, tempFolder, gridSetViewModel, gridSet, savingFileName);
                            });
                            try
                            {
                                using (var sourceStream = tempFolder.GetEntry(gridSet.Name).Read())
                                {
                                    // The write to the user's archive gets up to three attempts.
                                    TryWriteEntryWithRetry(userGridSets.ArchiveFolder, gridSet.Name, sourceStream);
                                }
                            }
                            catch
                            {
                                // If we failed to save the grid set in the right place, then save a backup copy so that no information is lost.
                                using (var sourceStream = tempFolder.GetEntry(gridSet.Name).Read())
                                {
                                    // The backup stays in the temp folder under the name plus
                                    // ".bak", and the rethrow still reports the failure to the
                                    // caller.
                                    tempFolder.WriteEntry(sourceStream, gridSet.Name + GridSetPersister.BackupFileExtension);
                                }
                                throw;
                            }
                        }

                        // A rename is applied only when the new display name is valid and
                        // available. The open archive is released first and reopened afterwards,
                        // whether or not DoRename succeeds.
                        if (gridSetViewModel.HasBeenRenamed && userGridSets.IsValidAndAvailableGridSetName(gridSetViewModel.DisplayName, gridSetViewModel.StorageGridSet, out _))
                        {
                            gridSet.ArchiveFolder?.Dispose();
                            if (gridSetViewModel.DoRename())
                            {
                                // After a successful rename, the temp collection is refreshed from
                                // the renamed file in the user's archive.
                                CreateTemporaryCopy(gridSet.Name);
                                _lastSavedGridSet = gridSet.Name;
                            }

                            gridSet.ArchiveFolder = tempGridSetsCollection.OpenArchive(gridSet.Name);
                        }

                        Logger.Instance.Info($"Saved grid set \"{gridSetViewModel.Name}\".");
                    }
                    catch (Exception exception)
                    {
                        Logger.Instance.ErrorFormat("Error saving grid set: {0}", exception);
                        // The exception is rethrown after logging, so TrySaveGridSetWithRetry can
                        // offer another attempt.
                        throw;
                    }
                    finally
                    {
                        // This runs on failure too, recording the current modification time of
                        // whichever name was last assigned.
                        _lastSaveTime = GetDateLastModified(_lastSavedGridSet);
                        _isSaving = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the view model is not a conflicting copy. For the name "Home.gridset"
        /// it gives "{user}'s conflicted copy of Home". A name that already holds the user's
        /// "conflicted copy of " prefix becomes "{user}'s conflicted copy (2) of Home". A name
        /// containing "{user}'s conflicted copy" in another form is kept as it is.
        /// GetNewGridSetName then makes the name unique, and the original extension is appended.
        /// </summary>
        private static string GetConflictingCopyName(GridSetArchiveCollection userGridSets, GridSetViewModel gridSetViewModel, string gridSetName)
        {
            if (gridSetViewModel.IsConflictingCopy)
            {
                string conflictingCopyName = Path.GetFileNameWithoutExtension(gridSetName);
                string ccAuthorFormattedString = string.Format(StringTranslator.T("{0}'s conflicted copy of ", "Grid Editor Prompts"), GridApp.User.Name);
                if (conflictingCopyName.Contains(ccAuthorFormattedString))
                {
                    conflictingCopyName = string.Format(StringTranslator.T("{0}'s conflicted copy (2) of {1}", "Grid Editor Prompts"), GridApp.User.Name, conflictingCopyName.Replace(ccAuthorFormattedString, string.Empty));
                }
                else if (!conflictingCopyName.Contains(string.Format(StringTranslator.T("{0}'s conflicted copy", "Grid Editor Prompts"), GridApp.User.Name)))
                {
                    conflictingCopyName = string.Format(StringTranslator.T("{0}'s conflicted copy of {1}", "Grid Editor Prompts"), GridApp.User.Name, conflictingCopyName);
                }

                return userGridSets.GetNewGridSetName(conflictingCopyName, false) + Path.GetExtension(gridSetName);
            }

            return null;
        }

        /// <summary>
        /// The archive is opened from the temp collection, not from the user's own file, and the
        /// returned GridSet holds that archive.
        /// </summary>
        public static GridSet OpenTemporaryCopy(string gridSetName)
        {
            CreateTemporaryCopy(gridSetName);
            var userGridSets = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.TemporaryGridSets);
            return new GridSet(userGridSets.OpenArchive(gridSetName));
        }

        public static void CreateTemporaryCopy(string gridSetName)
        {
            using (var folder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.TemporaryGridSets))
            {
                // Every non-backup entry is deleted. An IOException on another entry is only
                // logged, but an IOException on gridSetName's own entry propagates, because the
                // filter is false for it.
                foreach (IArchiveEntry entry in folder.GetEntries(false).Where(entry => Path.GetExtension(entry.Name) != BackupFileExtension))
                {
                    try
                    {
                        entry.Delete(false);
                    }
                    catch (IOException ex) when (!entry.Name.Equals(gridSetName, StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.Instance.Warn($"Failed to delete left over temporary grid set file. {ex}");
                    }
                }

                // The fresh copy always comes from the user's archive, so any unsaved temp state
                // is replaced.
                using (var sourceStream = GridApp.UserGridSets.GetGridSetEntry(gridSetName).Read())
                {
                    folder.WriteEntry(sourceStream, gridSetName);
                }
            }
        }

        /// <summary>
        /// Releases the grid set's open archive so the temp entry can be replaced, deletes the old
        /// entry, and renames the saving file into its place. It then clears IsConflictingCopy so
        /// the next save writes to the same name. The finally block reopens the archive under the
        /// view model's name even if a step threw.
        /// </summary>
        private static void CloseAndUpdateArchive(IArchiveCollection tempGridSetsCollection, IArchiveFolder tempFolder, GridSetViewModel gridSetViewModel, GridSet gridSet, string savingFileName)
        {
            try
            {
                gridSet.ArchiveFolder.Dispose();
                gridSet.ArchiveFolder = null;
                tempFolder.GetEntry(gridSet.Name)?.Delete(false);
                TryRenameEntryWithRetry(tempFolder, savingFileName, gridSet.Name);
                if (gridSetViewModel.IsConflictingCopy)
                {
                    Logger.Instance.Info($"IsConflictingCopy flag cleared for grid set {gridSet.Name}");
                }

                gridSetViewModel.IsConflictingCopy = false;
            }
            finally
            {
                gridSet.ArchiveFolder = tempGridSetsCollection.OpenArchive(gridSetViewModel.Name);
            }
        }

        /// <summary>
        /// Makes up to three attempts, 500 ms apart, blocking the calling thread. A third
        /// IOException is rethrown, and other exceptions propagate at once. Because the stream is
        /// rewound between attempts, it must be seekable.
        /// </summary>
        public static void TryWriteEntryWithRetry(IArchiveFolder folder, string name, Stream stream)
        {
            const int maxRetries = 3;
            const int retryDelayMilliseconds = 500;

            for (int attempt = 0; attempt < maxRetries; attempt++)
            {
                try
                {
                    folder.WriteEntry(stream, name);
                    break; // Success, exit the retry loop
                }
                catch (IOException ex)
                {
                    if (attempt == maxRetries - 1)
                    {
                        throw; // After max retries, rethrow the exception
                    }

                    Logger.Instance.WarnFormat("Failed to write '{0}': {1}", name, ex.Message);
                    Task.Delay(retryDelayMilliseconds).Wait(); // Non-async version of the delay
                    // A failed write may have consumed part of the stream, so it is rewound before
                    // the next attempt.
                    stream.Position = 0; // Reset stream position before retrying
                }
            }
        }

        /// <summary>
        /// Uses the same three-attempt pattern as TryWriteEntryWithRetry, but with 250 ms between
        /// attempts and no stream to rewind.
        /// </summary>
        public static void TryRenameEntryWithRetry(IArchiveFolder folder, string sourcePath, string destinationPath)
        {
            const int maxRetries = 3;
            const int retryDelayMilliseconds = 250;

            for (int attempt = 0; attempt < maxRetries; attempt++)
            {
                try
                {
                    folder.RenameEntry(sourcePath, destinationPath);
                    break;
                }
                catch (IOException ex)
                {
                    if (attempt == maxRetries - 1)
                    {
                        throw;
                    }

                    Logger.Instance.WarnFormat("Failed to rename temp copy: {0}", ex.Message);
                    Task.Delay(retryDelayMilliseconds).Wait();
                    continue;
                }
            }
        }

        /// <summary>
        /// Checks if the gridSet was saved recently.
        /// </summary>
        public static bool WasRecentlySaved(string gridSetPath)
        {
            // Only paths that are grid set file names can count as recently saved.
            if (string.IsNullOrEmpty(gridSetPath) || !GridSet.IsGridSetFileName(gridSetPath))
            {
                return false;
            }

            string fileName = Path.GetFileName(gridSetPath);
            // Only the file name is compared, ignoring case; the directory part of gridSetPath is
            // not checked.
            if (string.Compare(fileName, _lastSavedGridSet, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (GridApp.UserGridSets.GetGridSetEntry(fileName) == null)
            {
                return false;
            }

            // Or we're still saving
            // this handles the case where the file was locked and therefore last saved was not assigned.
            return _isSaving || GetDateLastModified(fileName) == _lastSaveTime;
        }

        private static DateTime GetDateLastModified(string gridSetName)
        {
            DateTime _;
            // The out value from GetMetadata is discarded.
            FileMetadata fileMetadata = GridApp.DataStore.GetMetadata(Path.Combine(GridApp.UserGridSets.ArchiveFolder.FullName, gridSetName), out _);
            // When there is no metadata, the result is default(DateTime), which WasRecentlySaved
            // can still match against a _lastSaveTime recorded for a missing file.
            return fileMetadata?.UtcDateModified ?? default;
        }
    }
}
