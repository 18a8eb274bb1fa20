/*
 * Manages a user profile folder. It loads Accounts.xml and UserSettings.xml from subfolders, saves
 * them, and drives an optional UserSettingsSync. It also sets the border symbol and colour on the
 * user's picture from lock state, Dropbox state and account state. One constructor loads an
 * existing folder and another wraps settings held in memory. The restore constructor chains to the
 * second, then loads the folder once an asynchronous restore finishes. All saves end in
 * SaveLocalInternal, and UpdateSyncStateIcon runs after error, settings, account and Dropbox
 * changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Modules.Windows.User.Models;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.Services;
using SyreVan.Symbols;
using SyreVan.IO;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    using UserSettings = SyreVan.Grids.Storage.Grid3.UserSettings.UserSettings;
    public class UserViewModel : UserViewModelBase
    {
        public event EventHandler UserSettingsChanged;

        public UserSettingsSync SettingsSync { get; }

        public static readonly Common.Color PrimaryGreen = Common.Color.FromRgb(0, 187, 32);
        public static readonly Common.Color SensoryBlue = Common.Color.FromRgb(0x33, 0x99, 0xff);

        private static readonly Common.Color RemoteEditGrey = Common.Color.FromRgb(128, 128, 128);
        private static readonly Common.Color ErrorOrange = Common.Color.FromRgb(255, 165, 0);

        private static readonly LibrarySymbol RemoteEditSymbol = new LibrarySymbol(@"[GRID3X]assist.wmf");
        public static readonly LibrarySymbol TickSymbol = new LibrarySymbol(@"[GRID3X]tick.wmf");
        public static readonly LibrarySymbol RefreshSymbol = new LibrarySymbol(@"[GRID3X]refresh.wmf");
        public static readonly LibrarySymbol WaitingSymbol = new LibrarySymbol(@"[GRID3X]pause.wmf");
        public static readonly LibrarySymbol CrossSymbol = new LibrarySymbol(@"[GRID3X]cross.wmf");
        public static readonly LibrarySymbol NotificationSymbol = new LibrarySymbol(@"[GRID3X]exclamation.wmf");
        public static readonly LibrarySymbol LargeSymbol = new LibrarySymbol(@"[GRID3X]meter_4.wmf");
        public static readonly LibrarySymbol LockSymbol = new LibrarySymbol(@"[GRID3X]lock.wmf");

        /// <summary>
        /// The error text is kept in Notifications. Setting null always clears
        /// HasInvalidSyreVanPassword, even when the stored value is already null. The notification
        /// and the icon refresh happen only when the value actually changes.
        /// </summary>
        public string SyreVanAccountError
        {
            get => Notifications[NotificationType.SyreVanAccountError];
            set
            {
                if (value == null)
                {
                    HasInvalidSyreVanPassword = false;
                }

                if (Notifications[NotificationType.SyreVanAccountError] != value)
                {
                    Notifications[NotificationType.SyreVanAccountError] = value;

                    NotifyOfPropertyChange(nameof(SyreVanAccountError));
                    UpdateSyncStateIcon();
                }
            }
        }

        private bool _hasInvalidSyreVanPassword;
        public bool HasInvalidSyreVanPassword
        {
            get => _hasInvalidSyreVanPassword;
            set
            {
                _hasInvalidSyreVanPassword = value;
                NotifyOfPropertyChange(nameof(HasInvalidSyreVanPassword));
            }
        }

        private bool _isImporting;

        public bool IsImporting
        {
            get => _isImporting;
            set
            {
                _isImporting = value;
                NotifyOfPropertyChange(nameof(IsImporting));
            }
        }

        public string FolderName { get; private set; }

        private readonly object _lockObject = new object();

        public UserViewModel(string folderPath, bool canSyncSettings = true) : base(folderPath)
        {
            // SettingsSync is null when syncing is disabled, and each later use checks for that.
            SettingsSync = canSyncSettings ? new UserSettingsSync(this) : null;
            LoadInternal();
        }

        private void LoadInternal()
        {
            // FolderName is the last path component, and GetDirectoryName compares against it when
            // choosing unique folder names.
            FolderName = Path.GetFileName(FolderPath);

            var accountsFolder =
                GridApp.DataStore.GetFolder(Path.Combine(FolderPath, "Accounts"),
                    false);
            Accounts = Storage.Grid3.Accounts.Accounts.CreateOrLoad(() => accountsFolder, "Accounts.xml");

            // These handlers attach to the Accounts object loaded just above, so each LoadInternal
            // call subscribes to the settings objects it has just created.
            AddDisposableEventHandler(h => Accounts.DropboxSettings.DropboxSettingsChanged += h,
                h => Accounts.DropboxSettings.DropboxSettingsChanged -= h, OnDropboxSettingsChanged);

            AddDisposableEventHandler(h => Accounts.OnlineGridsSettings.OnlineGridsSettingsChanged += h,
                h => Accounts.OnlineGridsSettings.OnlineGridsSettingsChanged -= h,
                OnOnlineGridsSettingsChanged);

            // Loads Settings, creates UserImage and refreshes the icon.
            RevertSettings();
        }

        /// <summary>
        /// Reads nothing from disk: Accounts starts empty, UserImage and FolderName stay unset, and
        /// a sync object is always created.
        /// </summary>
        public UserViewModel(string folderPath, UserSettings settings) : base(folderPath)
        {
            Settings = settings;
            Accounts = new Storage.Grid3.Accounts.Accounts();
            SettingsSync = new UserSettingsSync(this);
        }

        private readonly RestoreUserInstance _restoreInstance;

        /// <summary>
        /// The target folder sits under the archive collection folder for user settings, named
        /// uniquely from the archived user's name.
        /// </summary>
        public UserViewModel(RestoreUserInstance instance, RestoreUserInstance.RestoreUserInstanceMetadata metadata) :
            this(
                GetDirectoryName(GridApp.DataStore
                    .GetArchiveCollectionFolder(ArchiveContentType.UserSettings).FullName,
                    instance.Settings.Name),
                instance.Settings)
        {
            _restoreInstance = instance;
            IsImporting = true;

            // The picture exists while the import is running, before any folder has been loaded.
            UserImage = new ContactSymbol(ImageBytes);
            // The continuation runs whatever the task's outcome, and each branch handles one case.
            _restoreInstance.Restore(Path.GetFileName(FolderPath)).ContinueWith(task =>
            {
                IsImporting = false;
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    // Reloads Settings and Accounts from the restored folder and subscribes to the
                    // new account settings.
                    LoadInternal();
                    Accounts.UserType = UserType.DropboxUser;

                    // A restored account with an email either gets the password from the metadata
                    // or has both its Dropbox and online grid credentials cleared.
                    if (!string.IsNullOrEmpty(Accounts.OnlineGridsSettings.Email))
                    {
                        if (metadata.ShouldRestoreLorladexAccount)
                        {
                            Accounts.OnlineGridsSettings.Password = metadata.LorladexPassword;
                        }
                        else
                        {
                            Accounts.DropboxSettings.ResetCredentials();
                            Accounts.OnlineGridsSettings.ResetCredentials();
                        }
                    }

                    // The archived telemetry id is kept as the original, and the restored user
                    // gets a fresh GUID.
                    Settings.OriginalUserTelemetryId = Settings.UserTelemetryId;
                    Settings.UserTelemetryId = Guid.NewGuid().ToString();
                    Name = _restoreInstance.Settings.Name;
                    Save();
                }
                else
                {
                    // If the restore does not complete, only FolderName is set, so the user keeps
                    // the archived settings and the empty Accounts.
                    FolderName = Path.GetFileName(FolderPath);
                    if (task.IsFaulted)
                    {
                        Logger.Instance.WarnFormat("Failed to restore user: {0}", task.Exception);
                    }
                }

                // Raised after both outcomes, so bindings pick up the reloaded or failed state.
                NotifyOfAllPropertiesChanged();
            });
        }

        public async Task CancelImport()
        {
            await _restoreInstance.Cancel();
        }

        public static string GetDirectoryName(string userFolder, string name)
        {
            // Users still importing are left out, because their FolderName is set only once their
            // restore finishes. Names are compared in lower case.
            return Path.Combine(userFolder,
                CollectionHelper.GetUniqueItemName(name.ToLower(),
                    false,
                    GridApp.Users.Where(u => u.IsImporting == false).Select(x => x.FolderName.ToLower())));
        }

        public void Save(bool raiseChanged = true, bool updateTimestamps = true)
        {
            // A sync starts only when timestamps are requested and UpdateTimestamps reports true.
            if (updateTimestamps && SettingsSync != null && SettingsSync.UpdateTimestamps())
            {
                SettingsSync.Sync();
            }

            // Settings are written first, then Accounts through SaveLocalInternal.
            StorageContainerPersister.Save(Settings);
            SaveLocalInternal();

            NotifyOfPropertyChange(nameof(Name));

            if (raiseChanged)
            {
                UserSettingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override void SaveLocal()
        {
            // Saves only Accounts, and syncs when the account timestamps change.
            if (SettingsSync != null && SettingsSync.UpdateAccountTimestamps())
            {
                SettingsSync.Sync();
            }

            SaveLocalInternal();
        }

        private void SaveLocalInternal()
        {
            // The global lock is taken first and the instance lock inside it.
            using (GlobalReadWriteLock.Acquire())
            {
                lock (_lockObject)
                {
                    StorageContainerPersister.Save(Accounts);
                }
            }

            // Runs after both locks are released.
            UpdateSyncStateIcon();
        }

        public void RevertSettings()
        {
            var userSettingsFolder =
                GridApp.DataStore.GetFolder(Path.Combine(FolderPath, "UserSettings"), false);

            // Replaces the in-memory Settings with the copy in UserSettings/UserSettings.xml.
            Settings = UserSettings.CreateOrLoad(() => userSettingsFolder, "UserSettings.xml");

            ServiceProvider.CreateService<ISoundImportService>().UpdateDesiredVoices(Settings);

            UserImage = new ContactSymbol(ImageBytes);

            UpdateSyncStateIcon();
        }

        /// <summary>
        /// Blocks until the sync task ends, first starting a sync when start is true; it does
        /// nothing without SettingsSync.
        /// </summary>
        public override void WaitForSync(bool start)
        {
            if (SettingsSync == null)
            {
                return;
            }

            if (start)
            {
                SettingsSync.Sync();
            }

            SettingsSync.WaitForSyncTask();
        }

        public void UpdateSyncStateIcon()
        {
            // The in-memory constructor leaves UserImage unset, so there is nothing to decorate
            // yet.
            if (UserImage == null)
            {
                return;
            }

            // Short-circuits for the current user, so only other users' folders are checked for a
            // lock.
            var isLocked = this != GridApp.User && LockingToken.IsLocked(FolderPath); // no need to access FS if this is the current user

            if (isLocked)
            {
                UserImage.SetBorderSymbol(LockSymbol, false);
            }
            else if (IsConnectedToDropboxAccount == false)
            {
                UserImage.SetBorderSymbol(null, true);
            }
            else
            {
                // symbolSet stays true while the default tick or remote-edit symbol is still
                // needed. For the current user, an account error or a faulted manager wins over
                // synchronising, which wins over waiting.
                var symbolSet = true;
                if (this == GridApp.User)
                {
                    try
                    {
                        if (SyreVanAccountError != null || GridApp.DropboxManager.IsFaulted)
                        {
                            UserImage.SetBorderSymbol(NotificationSymbol, false);
                            symbolSet = false;
                        }
                        else if (GridApp.DropboxManager.IsSynchronising)
                        {
                            UserImage.SetBorderSymbol(RefreshSymbol, false, true);
                            symbolSet = false;
                        }
                        else if (GridApp.DropboxManager.IsWaiting)
                        {
                            UserImage.SetBorderSymbol(WaitingSymbol, false);
                            symbolSet = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.WarnFormat("Failed to get Dropbox status: {0}", ex);
                    }
                }

                if (symbolSet)
                {
                    UserImage.SetBorderSymbol(IsRemoteUser ? RemoteEditSymbol : TickSymbol, true);
                }
            }

            // The border colour is chosen in priority order. Example: a demo user who is also
            // connected to a SyreVan account gets blue, because that check comes before the demo
            // check.
            if (isLocked)
            {
                UserImage.BorderColor = ErrorOrange;
            }
            else if (IsConnectedToDropboxAccount &&
                     (SyreVanAccountError != null || (GridApp.DropboxManager != null && GridApp.DropboxManager.IsFaulted)) &&
                     this == GridApp.User)
            {
                UserImage.BorderColor = ErrorOrange;
            }
            else if (Accounts.UserType == UserType.EditOnlyUser)
            {
                UserImage.BorderColor = RemoteEditGrey;
            }
            else if (IsConnectedToSyreVanAccount)
            {
                UserImage.BorderColor = SensoryBlue;
            }
            else if (Accounts.UserType == UserType.DemoUser)
            {
                UserImage.BorderColor = PrimaryGreen;
            }
            else
            {
                UserImage.BorderColor = Common.Colors.Transparent;
            }
        }

        private void OnDropboxSettingsChanged(object sender, EventArgs e)
        {
            // The result of the timestamp update is ignored, so no sync starts from here.
            SettingsSync?.UpdateAccountTimestamps();
            UpdateSyncStateIcon();
        }

        private void OnOnlineGridsSettingsChanged(object sender, EventArgs e)
        {
            // Only the connection property is refreshed; the icon is not updated by this handler.
            NotifyOfPropertyChange(nameof(IsConnectedToSyreVanAccount));
        }
    }
}
