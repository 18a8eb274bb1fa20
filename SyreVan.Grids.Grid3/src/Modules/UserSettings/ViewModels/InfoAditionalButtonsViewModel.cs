/*
 * Supplies the extra buttons of the user info tab, centred on one button that starts a user
 * backup, cancels one in progress, or does nothing while a cancel is under way. The button's text,
 * enabled flag and busy flag are all read from the shared UserBackup status. A handler on its
 * status-changed event re-raises those three properties. Starting a backup first settles unsaved
 * grid edits and a running Dropbox sync. It then opens a save dialog whose callback saves the user
 * and writes the backup to the chosen path.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.Models;
using StringTranslator = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class InfoAditionalButtonsViewModel : AdditionalButtonsViewModelBase<InfoViewModel>
    {
        private ICommand _backUpUserCommand;

        public InfoAditionalButtonsViewModel(InfoViewModel parent) : base(parent)
        {
            // The remove delegate is handed over together with the add delegate, so the
            // subscription to the static event can be undone through the disposable registration.
            AddDisposableEventHandler(h => UserBackup.BackupStatusChanged += h, 
                h => UserBackup.BackupStatusChanged -= h,
                OnBackupStatusChanged);
        }

        private void OnBackupStatusChanged(object sender, EventArgs args)
        {
            NotifyOfPropertyChange(nameof(IsBackingUp));
            NotifyOfPropertyChange(nameof(IsBackupEnabled));
            NotifyOfPropertyChange(nameof(BackUpUserButtonText));
        }

        public ICommand BackUpUserCommand => _backUpUserCommand ??
            (_backUpUserCommand = new RelayCommand(BackUpUser));

        /// <summary>
        /// The same command serves as start and cancel. A request during Cancelling is ignored, and
        /// one during BackingUp cancels the running backup instead of starting another.
        /// </summary>
        private async void BackUpUser(object p)
        {
            if (UserBackup.BackupStatus == BackupStatus.Cancelling)
                return;

            if (UserBackup.BackupStatus == BackupStatus.BackingUp)
            {
                UserBackup.CancelBackup();
                return;
            }

            var messageTitle = StringTranslator.T("User Backup", "User Settings Backup");
            var windowManager = SyreVan.Services.ServiceContainer.GlobalInstance
                .GetService<IWindowManager>();

            var gridEditorViewModel = windowManager.FindGridEditorViewModel();
            if (gridEditorViewModel != null && gridEditorViewModel.EditingContext.HasUnsavedChanges)
            {
                var result = await MessageBoxUtility.ShowAsync(
                    string.Format(
                        StringTranslator.T(
                            "You have unsaved changes to the grid set '{0}'. Would you like to save changes before backing up?",
                            "User Settings Backup"), gridEditorViewModel.GridSet.DisplayName),
                    messageTitle, PlatformMessageBoxButton.YesNoCancel);

                // Cancel aborts the backup, Yes saves the grid set before continuing, and No
                // continues without saving.
                if (result == PlatformMessageBoxResult.Cancel)
                    return;

                if (result == PlatformMessageBoxResult.Yes)
                    await gridEditorViewModel.TrySaveGridSet(true);
            }

            if (GridApp.User.IsConnectedToDropboxAccount && GridApp.DropboxManager.IsSynchronising)
            {
                var result = await MessageBoxUtility.ShowAsync(StringTranslator.T(
                    "Dropbox is synchronizing and there may be updates to your grid sets.  Would you like to wait for it to finish?",
                    "User Settings Backup"), messageTitle, PlatformMessageBoxButton.YesNo);

                // Yes means the user chose to wait for synchronisation, so the backup is abandoned
                // and must be started again later. No carries on immediately.
                if (result == PlatformMessageBoxResult.Yes)
                    return;
            }
            
            var windowTitle = StringTranslator.T("Save backup of a user", "User Settings Backup");
            // The suggested file name is the user name, a space, and the current date in
            // yyyy_MM_dd form.
            var defaultFileName = string.Format("{0} {1}", GridApp.User.Name,
                DateTime.Now.ToString("yyyy_MM_dd", CultureInfo.CurrentCulture.DateTimeFormat));

            await windowManager.ShowSaveFileDialog(Owner.Window, async path =>
            {
                // The user is saved first so the backup is written from the current settings. The
                // callback's result comes from BackupCurrentUserAsync.
                GridApp.User.Save();
                return await UserBackup.BackupCurrentUserAsync(path);
            }, UserBackup.FileExtensions, defaultFileName, windowTitle, p);
        }

        public bool IsBackingUp => UserBackup.BackupStatus == BackupStatus.BackingUp;

        public bool IsBackupEnabled => UserBackup.BackupStatus != BackupStatus.Cancelling;

        public string BackUpUserButtonText
        {
            get
            {
                // Each of the three handled statuses maps to one caption, and any other value
                // throws.
                switch (UserBackup.BackupStatus)
                {
                    case BackupStatus.None:
                        return StringTranslator.T("Backup User", "User Settings");
                    case BackupStatus.BackingUp:
                        return StringTranslator.T("Cancel", "User Settings");
                    case BackupStatus.Cancelling:
                        return StringTranslator.T("Cancelling", "User Settings");
                    default:
                        throw new ArgumentException("BackUpStatus does not exist");
                }
            }
        }
    }
}
