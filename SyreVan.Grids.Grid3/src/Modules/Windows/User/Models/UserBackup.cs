/*
 * Writes the current user's data into one compressed, encrypted backup file.
 * BackupCurrentUserAsync starts at most one run at a time, guarded by a lock and BackupStatus, and
 * hands the work to a background task with a fresh cancellation token that CancelBackup can
 * trigger. The run builds the archive in a temporary folder, filters entries in WriteEntries,
 * replaces the target file, shows the outcome on the UI thread and removes the temporary file.
 */
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.Models
{
    public static class UserBackup
    {
        /// <summary>
        /// Describes the single backup file type: its extension and a translated label that names
        /// the application.
        /// </summary>
        public static IEnumerable<FileExtensionInfo> FileExtensions
        {
            get
            {
                yield return new FileExtensionInfo(
                    Extension,
                    string.Format(
                        StringTranslator.T("{0} User Files", "File Extensions"), PlatformUtility.AppName));
            }
        }

        /// <summary>
        /// Replaced for each new run and used by CancelBackup; the previous source is disposed
        /// before it is replaced.
        /// </summary>
        private static CancellationTokenSource _cancellationTokenSource;
        public const string Extension = ".grid3user";
        /// <summary>
        /// Guards status changes and token replacement, so checking for None and switching to
        /// BackingUp happen as one step.
        /// </summary>
        private static readonly object _backUpLock = new();


        private static BackupStatus _backupStatus;
        public static event EventHandler BackupStatusChanged;

        public static BackupStatus BackupStatus
        {
            get { return _backupStatus; }
            private set
            {
                if (_backupStatus != value)
                {
                    _backupStatus = value;
                    OnBackupStatusChanged();
                }
            }
        }


        private static void OnBackupStatusChanged()
        {
            var handler = BackupStatusChanged;
            if (handler != null)
            {
                // The handler runs on a thread-pool task, so listeners are called asynchronously,
                // off the caller's thread, with a null sender.
                Task.Run(() => handler(null, EventArgs.Empty));
            }
        }

        public static Task<bool> BackupCurrentUserAsync(string filePath)
        {
            lock (_backUpLock)
            {
                // A call made while a run is in progress or cancelling returns false at once and
                // starts nothing.
                if (BackupStatus == BackupStatus.None)
                {
                    BackupStatus = BackupStatus.BackingUp;

                    _cancellationTokenSource?.Dispose();
                    _cancellationTokenSource = new CancellationTokenSource();

                    return Task.Run(() => BackUpCurrentUserInternalAsync(filePath, _cancellationTokenSource.Token));
                }

                return Task.FromResult(false);
            }
        }

        public static void CancelBackup()
        {
            lock (_backUpLock)
            {
                // Setting Cancelling keeps new runs from starting until the running backup resets
                // the status to None.
                BackupStatus = BackupStatus.Cancelling;
                _cancellationTokenSource.Cancel();
            }
        }


        private static async Task<bool> BackUpCurrentUserInternalAsync(string filePath, CancellationToken cancellationToken)
        {
            using var tempFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.UserBackup);
            var failedFiles = new List<string>();
            var failedToBackup = false;
            var backupFileName = Path.GetFileName(filePath);
            // The temporary name is made unique against entries already in the temp folder, so
            // leftovers from earlier runs are not overwritten.
            var tempFileName = CollectionHelper.GetUniqueItemName(backupFileName, false, tempFolder.GetEntries().Select(x => x.Name));

            try
            {
                // The archive and temporary entry are disposed inside this block, before the
                // temporary file is looked up below.
                using (GlobalReadWriteLock.Acquire())
                {
                    using (var tempArchive = tempFolder.WriteEncryptedEntry(tempFileName))
                    using (var archive = new CompressedArchiveFolder(backupFileName, tempArchive, ArchiveMode.Create))
                    using (var userFolder = GridApp.DataStore.GetFolder(GridApp.User.FolderPath, false))
                    using (var gridSetFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridSet, GridApp.User))
                    {
                        var entriesToWrite = GetEntriesRecursive(userFolder);

                        IEnumerable<IArchiveEntry> gridSetEntries = Enumerable.Empty<IArchiveEntry>();

                        if (!userFolder.FullName.ContainsDirectory(gridSetFolder.FullName)) // if gridSetFolder is under userFolder then entriesToWrite will include the gridsets
                        {
                            // get entries for the other sub folders (huge speed boost as it stops scanning for .grid in GridSets id folders)
                            entriesToWrite = userFolder.GetFolders()
                                .Where(f => string.Compare(f.Name, "Grid Sets", StringComparison.CurrentCultureIgnoreCase) != 0)
                                .SelectMany(f => GetEntriesRecursive(f))
                                .Concat(userFolder.GetEntries());

                            // get entries for gridsets
                            gridSetEntries = GetEntriesRecursive(gridSetFolder);
                        }

                        GridApp.UnloadPhraseRepositories();

                        // Main entries keep their user-relative paths; grid set entries, empty
                        // when the grid set folder lies under the user folder, are stored under a
                        // Grid Sets prefix.
                        WriteEntries(archive, entriesToWrite, failedFiles, cancellationToken);
                        WriteEntries(archive, gridSetEntries, failedFiles, cancellationToken, "Grid Sets");
                    }
                }

                // With a cancelled token this delay throws TaskCanceledException, which the empty
                // catch below absorbs, so a cancelled run never moves the temporary file into
                // place.
                await Task.Delay(50, cancellationToken);

                failedToBackup = tempFolder.GetEntry(tempFileName) == null;

                if (!failedToBackup)
                {
                    using (var folder = GridApp.DataStore.GetFolder(Path.GetDirectoryName(filePath), false))
                    {
                        // delete existing backup
                        folder.GetEntry(Path.GetFileName(filePath))?.Delete(false);

                        // The move comes only after a complete temporary file exists, so a run
                        // that fails earlier leaves any previous backup at the target path
                        // untouched.
                        GridApp.DataStore.MoveFile(Path.Combine(tempFolder.FullName, tempFileName), filePath);
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception marks the run as failed, and only its message is logged.
                failedToBackup = true;
                Logger.Instance.Error("Failed to back up current user - " + ex.Message);
            }


            lock (_backUpLock)
            {
                // Reset under the lock so a new backup can start, and this happens before any
                // message box is awaited.
                BackupStatus = BackupStatus.None;
            }

            var title = StringTranslator.T("Backup User", "User Settings Backup");

            if (failedToBackup || cancellationToken.IsCancellationRequested)
            {
                if (failedToBackup)
                    await ShowMessageAsync(StringTranslator.T("There was an error saving your backup. Your backup has not been saved.", "User Settings Backup"));
            }
            else
            {
                var message = string.Format(
                    StringTranslator.T("Your backup '{0}' has been saved.", "User Settings Backup"),
                    Path.GetFileNameWithoutExtension(filePath)
                );

                if (failedFiles.Any())
                {
                    // Up to six failed names are listed in full; from seven on, five are shown, so
                    // 9 failures give 5 names followed by "and 4 other files".
                    var displayed = failedFiles.Count < 7 ? failedFiles.Count : 5;
                    var remaining = failedFiles.Count - displayed;
                    var failedFilesMessage = string.Join("\n- ", failedFiles.Take(displayed));

                    if (remaining > 0)
                        failedFilesMessage = $"{failedFilesMessage} and {remaining} other files";

                    message +=
                        Environment.NewLine + Environment.NewLine +
                        StringTranslator.T("Some files could not be included, they may be in use by another program:", "User Settings Backup") +
                        "\n\n- " + failedFilesMessage;
                }

                // On other platforms a clean success shows no message, while a partial success is
                // always reported.
                if (PlatformUtility.PlatformType == PlatformType.Windows || failedFiles.Any())
                    await ShowMessageAsync(message);
            }

            try
            {
                // Runs in every outcome; after a successful move the entry is normally gone
                // already, which the null check covers.
                var tempBackupFile = tempFolder.GetEntry(tempFileName);
                tempBackupFile?.Delete(false);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to delete temp user back up file - " + ex);
            }

            return !failedToBackup;

            // Local helper that shows a message box on the UI thread through the dispatcher, using
            // the title set above.
            async Task ShowMessageAsync(string message) => await ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(async () => await MessageBoxUtility.ShowAsync(message, title));
        }

        /// <summary>
        /// Lazy and depth-first: the entries of every subfolder, recursively, come before the
        /// folder's own entries.
        /// </summary>
        public static IEnumerable<IArchiveEntry> GetEntriesRecursive(IArchiveFolder folder)
        {
            return
                folder.GetFolders().SelectMany(f => GetEntriesRecursive(f)).Concat( // get entries in sub folders
                    folder.GetEntries()); // get entries in current folder
        }

        public static void WriteEntries(
            IArchiveFolder archive, IEnumerable<IArchiveEntry> entries, List<string> failedFiles,
            CancellationToken cancellationToken, string directory = null)
        {
            // Prefix for user content: the User content type name with its first four characters
            // removed.
            var userContentSubPath = ArchiveUserContentType.User.ToString().Substring(4);
            // Single() requires the text editor manager to have exactly one file, and that file's
            // name is the static file kept in the map.
            var stripFileMapForDelete = GridApp.UserMessages.GetManager("TextEditor")
                .GetFiles().Single().FileName;

            var fileMap = StorageContainerPersister.LoadFileMap(GridApp.UserMessages.ArchiveFolder);

            // Prunes the loaded file map to entries whose StaticFile is that name; ToArray allows
            // removal while iterating.
            foreach (var fileMapEntry in fileMap.Entries.ToArray())
                if (fileMapEntry.StaticFile != stripFileMapForDelete)
                    fileMap.Entries.Remove(fileMapEntry);

            foreach (var entry in entries)
            {
                // Stopping here leaves the archive partly written, and the caller then skips the
                // move through the throwing delay.
                if (cancellationToken.IsCancellationRequested) return;

                try
                {
                    if (entry.FullName.StartsWith(userContentSubPath + Path.DirectorySeparatorChar)) // is user content
                    {
                        // The user content file map is written from the pruned copy rather than
                        // read from disk.
                        if (string.Equals(entry.Name, "FileMap.xml", StringComparison.CurrentCultureIgnoreCase))
                        {
                            using (var stream = fileMap.Save())
                            {
                                archive.WriteEntry(stream, entry.FullName);
                            }

                            continue;
                        }

                        // Path relative to the user content folder with backslash separators, the
                        // form that is compared with the map's dynamic file entries.
                        var path = entry.FullName.Substring(userContentSubPath.Length + 1).Replace(Path.DirectorySeparatorChar, '\\');

                        // Other user content is kept only when it is the kept static file itself
                        // or is listed as a dynamic file of a remaining map entry.
                        if (!string.Equals(entry.Name, stripFileMapForDelete, StringComparison.CurrentCultureIgnoreCase))
                            if (!fileMap.Entries.SelectMany(e => e.DynamicFiles).Contains(path))
                                continue;
                    }

                    // Entries that pass the user content check are still skipped when they sit in
                    // a language folder, fall under the instance or report log paths, or are
                    // locking tokens.
                    if (
                        Path.GetFileName(Path.GetDirectoryName(Path.Combine(GridApp.User.FolderPath, entry.FullName))) ==
                        ArchiveLanguageContentType.Language.ToString() || // language folder
                        entry.FullName.StartsWith(ArchiveUserContentType.Instance.ToString().Substring(4)) ||
                        entry.FullName.StartsWith(ArchiveUserContentType.ReportLog.ToString().Substring(4)) ||
                        string.Equals(Path.GetExtension(entry.Name), LockingToken.Extension, StringComparison.CurrentCultureIgnoreCase) // skip locking tokens
                       )
                        continue;

                    // Grid set entries are nested under the given directory, and other entries
                    // keep their own relative path.
                    var archivedPath = string.IsNullOrEmpty(directory) ? entry.FullName : Path.Combine(directory, entry.FullName);

                    using (var stream = entry.Read())
                    {
                        archive.WriteEntry(stream, archivedPath);
                    }
                }
                catch
                {
                    // file may be in use by AAC - ignore file
                    failedFiles.Add(Path.GetFileName(entry.FullName));
                }
            }
        }
    }
}
