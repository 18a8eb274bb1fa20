/*
 * Page that permanently deletes the user's Lorladex account after the password is entered again.
 * The command checks the entry against the stored password and asks for confirmation, with No as
 * the default. Inside the form's error handling it then removes the local user, deletes the online
 * member and shows the welcome window. The command is enabled only while a password is entered.
 */
using System;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public class LorladexDeleteAccountViewModel : BrowserTabViewModelBase
    {
        private readonly UserViewModel _user;
        private ICommand _deleteAccountCommand;
        /// <summary>
        /// Bound password text, compared directly with the stored encrypted password and decrypted
        /// only when sent to the service.
        /// </summary>
        private string _encryptedPassword;
        public override string Name
        {
            get
            {
                return StringTranslator.T("Permanently Delete Account", "User Settings");
            }
        }

        /// <summary>
        /// Raised again on each EncryptedPassword change, which also drives the command's enabled
        /// state.
        /// </summary>
        [DependsOn("EncryptedPassword")]
        public bool EncryptedPasswordIsEmpty { get { return string.IsNullOrWhiteSpace(EncryptedPassword); } }

        public string EncryptedPassword
        {
            get { return _encryptedPassword; }
            set
            {
                _encryptedPassword = value;
                // Clears any earlier invalid-password message as soon as the entry is edited.
                Form.ResetStatus();
                NotifyOfPropertyChange(() => EncryptedPassword);
            }
        }

        public string ReEnterPasswordLabel = StringTranslator.T("Re-enter password", "User Settings Accounts");

        public LorladexDeleteAccountViewModel(BrowserWindowViewModelBase window, UserViewModel user)
            : base(window)
        {
            _user = user;
        }

        public ICommand DeleteAccountCommand
        {
            get
            {
                // Created on first read. The delete runs as an async delegate. CanExecute requires
                // a non-blank password and is re-queried whenever EncryptedPasswordIsEmpty
                // changes.
                return _deleteAccountCommand ??
                    (_deleteAccountCommand =
                        new DelegateCommand(
                            async () =>
                            {
                                // A mismatch shows a validation status and stops before any
                                // confirmation dialog appears.
                                if (_user.Accounts.OnlineGridsSettings.Password != EncryptedPassword)
                                {
                                    Form.SetStatusValidation(StringTranslator.T("Invalid password entered. Try again.", "User Settings Accounts"));
                                    return;
                                }

                                // The dialog defaults to No, so only an explicit Yes continues.
                                var result = await MessageBoxUtility.ShowAsync(
                                    StringTranslator.T("Deleting your Lorladex Account will erase all data including grid sets and settings.", "User Settings Accounts")
                                    + Environment.NewLine + Environment.NewLine +
                                    StringTranslator.T("If your account contains licence information, you will lose access to Grid for iPad.", "User Settings Accounts")
                                    + Environment.NewLine + Environment.NewLine +
                                    StringTranslator.T("Are you sure you want to delete your account?", "User Settings Accounts"),
                                    StringTranslator.T("Grid", "User Settings Accounts"),
                                    PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No);

                                if (result == PlatformMessageBoxResult.Yes)
                                {
                                    Logger.Instance.Info("Deleting Lorladex account for user: " + _user.Name);

                                    // Errors are reported through the form. The device and email
                                    // are read from the user before the local user is removed, and
                                    // the online member is deleted only after the local removal
                                    // completes. A failure in either step ends the sequence before
                                    // the welcome window is shown.
                                    await Form.DoWithErrorHandling(async () =>
                                    {
                                        var device = OnlineGridsService.CreateOnlineGridsDevice(_user);
                                        string email = _user.Accounts.OnlineGridsSettings.Email;

                                        var userManagementUtility = ServiceContainer.GlobalInstance.GetService<IUserManagementUtility>();
                                        await userManagementUtility.RemoveUser(RemoveUserReason.RemoveUser, Form, DisableNavigation, true);
                                        await OnlineGridsConnector.DeleteMemberAsync(device, email, StringEncrypter.Decrypt(EncryptedPassword));
                                        userManagementUtility.ShowWelcomeWindow(true);

                                        Logger.Instance.Info("Deleted Lorladex account.");
                                    });
                                }
                            },
                            () => !EncryptedPasswordIsEmpty).WithNotifier(this, AddDisposable, _ => _.EncryptedPasswordIsEmpty));

            }
        }
    }
}
