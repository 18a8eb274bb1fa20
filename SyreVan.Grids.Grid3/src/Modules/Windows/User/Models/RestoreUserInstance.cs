/*
 * Restores a user from a compressed backup archive into the user store. The constructor opens the
 * backup and copies its UserSettings and Accounts entries into a temporary directory. It then
 * loads the user settings and the account email from those copies, and if any step fails it
 * disposes what it opened and rethrows. TestCanRestoreUser builds a short-lived instance and uses
 * dialogs to decide whether the restore may go ahead, which name to use, and whether to reconnect
 * the online account with a password. Restore then copies every backup entry into a new user
 * archive on a background task, and grid sets can go to a shared folder instead; Cancel stops the
 * copy loop and waits for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using StorageAccounts = SyreVan.Grids.Storage.Grid3.Accounts;
using StorageUserSettings = SyreVan.Grids.Storage.Grid3.UserSettings;
using Grid3 = SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.IO.Compression;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.Models
{
    /// <summary>
    /// The backup archive stays open for the life of the instance because Restore reads from it
    /// after the constructor returns. Its parent folder and entry stream are registered through
    /// AddDisposable along with it.
    /// </summary>
    public class RestoreUserInstance : ViewModelBase
    {
        /// <summary>
        /// Shared by the constructor's extraction loops, the Restore loop and Cancel. Its token is
        /// also passed to Task.Run, so a cancellation before the task starts stops the delegate
        /// from running at all.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Opened over the stream of the backup file's entry. The instance must not be disposed
        /// until RestoreTask finishes, because Restore reads every entry from here.
        /// </summary>
        private readonly CompressedArchiveFolder _restoreFromArchive;

        /// <summary>
        /// Returned by TestCanRestoreUser. When CanRestoreUser is false the other fields keep their
        /// defaults, and a null NewName means the name stored in the backup is kept.
        /// </summary>
        public struct RestoreUserInstanceMetadata
        {
            public bool CanRestoreUser;
            public bool ShouldRestoreLorladexAccount;
            public string NewName;
            public string LorladexPassword;
        }

        /// <summary>
        /// Holds only the file names, without folders, of entries that Restore failed to copy. The
        /// list is written from the restore task.
        /// </summary>
        public List<string> FailedToRestoreFiles { get; } = new ();
        public StorageUserSettings.UserSettings Settings { get; }
        /// <summary>
        /// Stays null until Restore is first called, and after that it always holds the same task.
        /// </summary>
        public Task RestoreTask { get; private set; }
        public string FilePath { get; }
        public string LorladexEmail { get; }
        /// <summary>
        /// True when the backup's Accounts.xml has a non-null, non-empty email.
        /// </summary>
        public bool IsConnectedToLorladexAccount { get; }

        /// <summary>
        /// A null newName keeps the name loaded from the backup. On any failure the constructor
        /// disposes everything it opened and rethrows, so the caller never receives a partly built
        /// instance.
        /// </summary>
        public RestoreUserInstance(string filePath, string newName)
        {
            _cancellationTokenSource = AddDisposable(new CancellationTokenSource());

            FilePath = filePath;

            // The temporary copies are needed only to parse the two XML files, so the directory is
            // disposed when the constructor ends.
            using var tempDir = GridApp.DataStore.CreateTempDirectory();

            try
            {
                // The parent folder, the entry stream and the archive depend on one another, and
                // each is kept until the instance is disposed.
                var restoreFromParentFolder = AddDisposable(GridApp.DataStore.GetFolder(Path.GetDirectoryName(filePath), false, ArchiveMode.Read));
                var sourceArchiveEntry = restoreFromParentFolder.GetEntry(Path.GetFileName(filePath));
                var sourceArchiveEntryStream = AddDisposable(sourceArchiveEntry.Read());
                _restoreFromArchive = AddDisposable(new CompressedArchiveFolder(Path.GetFileName(filePath), sourceArchiveEntryStream, ArchiveMode.Read));

                var tempDirUserSettingsFolderPath = Path.Combine(tempDir.DirectoryPath, "UserSettings");

                // Extract files that we need to check
                using (var userFolder = GridApp.DataStore.GetFolder(tempDirUserSettingsFolderPath, false, ArchiveMode.Write))
                {
                    var userSettingsFolder = _restoreFromArchive.GetFolder("UserSettings");
                    if (userSettingsFolder != null)
                    {
                        foreach (var entry in userSettingsFolder.GetEntries(false))
                        {
                            if (_cancellationTokenSource.IsCancellationRequested)
                            {
                                break;
                            }

                            // Entries with empty or rooted names, or with ".." segments, are
                            // skipped without any error so nothing is written outside the
                            // temporary folder. For example, "..\\x.xml" is skipped.
                            if (!IsRelativePathWithinFolder(entry.Name))
                            {
                                continue;
                            }

                            using var source = entry.Read();
                            userFolder.WriteEntry(source, entry.Name);
                        }
                    }
                }
                
                // Read the new user's settings
                using (var userFolder = GridApp.DataStore.GetFolder(tempDirUserSettingsFolderPath, false, ArchiveMode.Read))
                {
                    // The settings are read back through a separate read-mode handle, which only
                    // works once the write-mode using block above has closed.
                    Settings = SerializableUnknownNodesBase<StorageUserSettings.UserSettings>.CreateOrLoad(() => userFolder, "UserSettings.xml", true);
                }
                
                // If we've supplied a new name for the user then we need to update the settings
                if (newName != null)
                {
                    // The rename changes the loaded Settings object, which TestCanRestoreUser
                    // later checks against existing users.
                    Settings.Name = newName;
                }

                // Extract Accounts settings
                var tempDirAccountsFolderPath = Path.Combine(tempDir.DirectoryPath, "Accounts");
                using (var accountsFolder = GridApp.DataStore.GetFolder(tempDirAccountsFolderPath, false, ArchiveMode.Write))
                {
                    var accountsFolderArchiveEntry = _restoreFromArchive.GetFolder("Accounts");
                    if (accountsFolderArchiveEntry != null)
                    {
                        foreach (var entry in accountsFolderArchiveEntry.GetEntries(false))
                        {
                            if (_cancellationTokenSource.IsCancellationRequested)
                            {
                                break;
                            }

                            if (!IsRelativePathWithinFolder(entry.Name))
                            {
                                continue;
                            }

                            using var source = entry.Read();
                            accountsFolder.WriteEntry(source, entry.Name);
                        }
                    }
                }

                // Read Accounts info
                using (var accountsFolder = GridApp.DataStore.GetFolder(tempDirAccountsFolderPath, false, ArchiveMode.Read))
                {
                    // A null or empty email here means the backup is treated as not linked to an
                    // online account.
                    var accounts = SerializableUnknownNodesBase<StorageAccounts.Accounts>.CreateOrLoad(() => accountsFolder, "Accounts.xml", false);
                    IsConnectedToLorladexAccount = !string.IsNullOrEmpty(accounts.OnlineGridsSettings.Email);
                    LorladexEmail = accounts.OnlineGridsSettings.Email;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged at info level, and disposing releases any archive streams
                // already opened before the exception goes to the caller.
                Logger.Instance.InfoFormat("Failed to read UserSettings info from user backup {0} - {1}", filePath, ex);
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// This method never throws. Any exception shows a failure message, is logged, and results
        /// in CanRestoreUser being false. The probe instance is disposed on return, so a new
        /// instance has to be built to call Restore.
        /// </summary>
        public static async Task<RestoreUserInstanceMetadata> TestCanRestoreUser(string filePath)
        {
            try
            {
                using var restoreInstance = new RestoreUserInstance(filePath, null);

                // On the Lorladex platform a backup with no account email is refused.
                if (PlatformUtility.PlatformType == PlatformType.Lorladex && !restoreInstance.IsConnectedToLorladexAccount)
                {
                    await MessageBoxUtility.ShowAsync(
                        StringTranslator.T("This backup cannot be restored because it does not include a Lorladex account.",
                            "User Settings Backup"),
                        StringTranslator.T("Restore", "User Settings"),
                        PlatformMessageBoxButton.OK
                    );

                    return new RestoreUserInstanceMetadata
                    {
                        CanRestoreUser = false
                    };
                }

                // The default name comes from the backup's file name, made unique against the
                // names of existing users.
                var result = new RestoreUserInstanceMetadata
                {
                    CanRestoreUser = true,
                    NewName = CollectionHelper.GetUniqueItemName(Path.GetFileNameWithoutExtension(filePath), true, GridApp.Users.Select(u => u.Name))
                };

                // If it's Grid 3 and connected to a Lorladex account, we need to determine whether it should be restored back to the same account or a different account.
                if (PlatformUtility.PlatformType == PlatformType.Grid3 && restoreInstance.IsConnectedToLorladexAccount)
                {
                    // If an existing user already holds this email, the account cannot be
                    // reconnected. OK goes on with ShouldRestoreLorladexAccount left false, and
                    // Cancel aborts the restore.
                    var existingLorladexUser = LorladexAccountUtility.GetExistingUser(restoreInstance.LorladexEmail);
                    if (existingLorladexUser != null)
                    {
                        var confirmResult = await MessageBoxUtility.ShowAsync(string.Format(EnumTranslator.GetTranslation(Grid3ErrorCode.UserBackUpRestoreNameInUse),
                                existingLorladexUser.Name) +
                            Environment.NewLine +
                            Environment.NewLine +
                            StringTranslator.T("Would you like to restore the backup without reconnecting the Lorladex account?", "User Settings"),
                            null,
                            PlatformMessageBoxButton.OKCancel
                        );

                        if (confirmResult == PlatformMessageBoxResult.Cancel)
                        {
                            return new RestoreUserInstanceMetadata
                            {
                                CanRestoreUser = false
                            };
                        }
                    }
                    else
                    {
                        var confirmResult = await MessageBoxUtility.ShowAsync(
                            string.Format(StringTranslator.T("Would you like to reconnect to the Lorladex account {0}?", "User Settings"), restoreInstance.LorladexEmail) +
                            Environment.NewLine +
                            Environment.NewLine +
                            StringTranslator.T("This may synchronise changes made since the backup.", "User Settings"),
                            null,
                            PlatformMessageBoxButton.YesNo
                        );

                        // Answering No still allows the restore, but without reconnecting the
                        // account.
                        result.ShouldRestoreLorladexAccount = confirmResult == PlatformMessageBoxResult.Yes;
                    }
                }
                else if (PlatformUtility.PlatformType == PlatformType.Lorladex)
                {
                    // On Lorladex the account is always reconnected; the earlier check guarantees
                    // that an email is present.
                    result.ShouldRestoreLorladexAccount = true;
                }

                // A password is asked for only when the account will be reconnected.
                if (result.ShouldRestoreLorladexAccount)
                {
                    var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();

                    using var vm = new SingleTabBrowserWindowViewModel(
                        window => new LorladexRestoreConfirmPasswordViewModel(window, restoreInstance.LorladexEmail),
                        "\\Resources\\WindowIcons\\grid3.png",
                        new Size(570, 400)
                    );

                    await windowManager.ShowSingleTabBrowserWindowAsync(vm);

                    // Any dialog result that is not a string search result, such as a closed
                    // window, cancels the restore.
                    if (!(vm.DialogResult is SearchResultViewModel<string> passwordResult))
                    {
                        return new RestoreUserInstanceMetadata
                        {
                            CanRestoreUser = false
                        };
                    }

                    result.LorladexPassword = passwordResult.Model;

                    // When reconnecting and the backup's own name is still free, NewName is
                    // cleared so the original name is kept. Otherwise the unique name based on the
                    // file name stays.
                    if (!CollectionHelper.IsItemNameInUse(restoreInstance.Settings.Name, GridApp.Users.Select(u => u.Name)))
                    {
                        result.NewName = null;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // If we cannot read the restore user info for some reason, don't let the user restore.
                await MessageBoxUtility.ShowAsync(
                    StringTranslator.T("Failed to restore user", "User Settings Backup"),
                    StringTranslator.T("Restore", "User Settings"),
                    PlatformMessageBoxButton.OK
                );

                Logger.Instance.ErrorFormat("Failed to restore user {0}", ex);

                return new RestoreUserInstanceMetadata
                {
                    CanRestoreUser = false
                };
            }
        }

        /// <summary>
        /// The task is started only once per instance. Later calls return the existing task and
        /// ignore their userPath.
        /// </summary>
        public Task Restore(string userPath)
        {
            return RestoreTask ?? (RestoreTask = Task.Run(async () =>
            {
                // The new user archive is created at userPath, and every entry not redirected
                // below is written into it.
                using var userFolder = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.User).CreateArchive(userPath);
                // This call may show a question while running on the background task. A null
                // result sends the grid sets into the user folder like any other entry.
                using var gridSetsFolderInRedirectedSharedUserContentPath = await ValidateRedirectedGridSetsFolderAsync(
                    GridApp.DataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridSetArchive));
                // The backup is walked in full, including the UserSettings and Accounts entries
                // the constructor already read.
                var restoreFromEntries = UserBackup.GetEntriesRecursive(_restoreFromArchive);
                foreach (var entry in restoreFromEntries)
                {
                    // Cancelling leaves the entries already written in place, and the task ends
                    // normally rather than as cancelled.
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    try
                    {
                        // An unsafe path is thrown here so the catch below records it in
                        // FailedToRestoreFiles instead of skipping it without notice.
                        if (!IsRelativePathWithinFolder(entry.FullName))
                        {
                            throw new InvalidDataException($"Backup entry path '{entry.FullName}' is outside the user folder.");
                        }

                        using var restoreFromStream = entry.Read();

                        // Now either copy to grid sets easily accessible to the Grid Player and to shared content (if this is running a Lorladex user on a Grid platform and a setup exists), or push it into the user folder.
                        if (gridSetsFolderInRedirectedSharedUserContentPath != null && String.Compare(Path.GetDirectoryName(entry.FullName), "Grid Sets", StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            gridSetsFolderInRedirectedSharedUserContentPath.WriteEntry(restoreFromStream, Path.GetFileName(entry.FullName));
                        }
                        else
                        {
                            userFolder.WriteEntry(restoreFromStream, entry.FullName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed entry does not stop the loop; the remaining entries are still
                        // attempted.
                        var fileName = Path.GetFileName(entry.FullName);
                        // Only the first failure is logged with its exception, and the total count
                        // is logged after the loop.
                        if (!FailedToRestoreFiles.Any())
                        {
                            Logger.Instance.ErrorFormat("Failed to restore user back up file {0} - {1}", fileName, ex);
                        }

                        FailedToRestoreFiles.Add(fileName);
                    }
                }

                if (FailedToRestoreFiles.Any())
                {
                    Logger.Instance.ErrorFormat("Failed to restore {0} user back up files", FailedToRestoreFiles.Count);
                }
            }, _cancellationTokenSource.Token));
        }

        /// <summary>
        /// If the token is cancelled before Task.Run starts the delegate, the task ends as
        /// cancelled and awaiting it throws an OperationCanceledException.
        /// </summary>
        public async Task Cancel()
        {
            _cancellationTokenSource.Cancel();
            if (RestoreTask != null)
            {
                await RestoreTask;
            }
        }

        /// <summary>
        /// Splitting on both separators catches ".." in either style. "UserSettings/../../x" fails,
        /// and "a..b" passes because only whole segments are compared.
        /// </summary>
        private static bool IsRelativePathWithinFolder(string entryPath)
        {
            if (string.IsNullOrEmpty(entryPath) || Path.IsPathRooted(entryPath))
            {
                return false;
            }

            return !entryPath.Split('/', '\\').Any(segment => segment == "..");
        }

        private static async Task<IArchiveFolder> ValidateRedirectedGridSetsFolderAsync(IArchiveFolder folder)
        {
            // Returns the folder if it is writeable and either holds no grid sets yet or the user elects not to skip restoring grid sets into it.
            // Otherwise returns null. 

            if (folder == null || !GridApp.DataStore.IsDirectoryWriteable(folder.FullName))
            {
                return null;
            }

            // An empty shared folder is used without asking the user.
            if (!folder.GetEntries(false).Any())
            {
                return folder;
            }

            // Yes, which is also the default button, skips the shared folder by returning null.
            return await MessageBoxUtility.ShowAsync(
                StringTranslator.T("You already have grid sets in your shared grid sets folder. Would you like to skip restoring grid sets from this backup?", "User Settings Backup"),
                null,
                PlatformMessageBoxButton.YesNo,
                PlatformMessageBoxResult.Yes
            ) == PlatformMessageBoxResult.Yes ? null : folder;
        }
    }
}
