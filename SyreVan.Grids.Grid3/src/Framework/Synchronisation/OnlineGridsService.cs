/*
 * Builds Online Grids devices and clients from a user's stored settings, and runs the
 * confirm-then-deauthorise flow. CanDeauthorize shows a warning, then the Dropbox question, and
 * returns a CanDeauthoriseResult. The caller passes those flags to DeauthorizeAsync. That method
 * disconnects Dropbox, removes licences, unregisters this device, and then clears and saves the
 * user's credentials locally. UpdateMemberAsync sends the member details to the service together
 * with the current UI locale.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using SyreVan.Services;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Grid3.Framework.Util;

namespace SyreVan.Grids.Grid3.Framework.Synchronisation
{
    public static class OnlineGridsService
    {
        /// <summary>
        /// A null user counts as not primary.
        /// </summary>
        public static OnlineGridsDevice CreateOnlineGridsDevice(Modules.GridExplorer.ViewModels.UserViewModel user) => CreateOnlineGridsDevice(user?.IsPrimaryUser == true);

        /// <summary>
        /// The platform-created device is stamped with the app name, the entry assembly version,
        /// the UI locale name and the primary flag before it is returned.
        /// </summary>
        public static OnlineGridsDevice CreateOnlineGridsDevice(bool isPrimaryUser = false)
        {
            var device = ServiceContainer.GlobalInstance.GetService<IPlatformInformationService>().CreateOnlineGridsDevice();

            device.AppName = PlatformUtility.AppName;
            device.AppVersion = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().EntryAssembly.GetName().Version.ToString();
            device.Locale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false).Name;
            device.IsPrimary = isPrimaryUser;

            return device;
        }

        /// <summary>
        /// The stored password is kept encrypted and is decrypted only for the client. The user
        /// must not be null, because its accounts are read directly.
        /// </summary>
        public static OnlineGridsClient CreateClient(Modules.GridExplorer.ViewModels.UserViewModel user) => new OnlineGridsClient(
                                CreateOnlineGridsDevice(user),
                                user.Accounts.OnlineGridsSettings.Email,
                                StringEncrypter.Decrypt(user.Accounts.OnlineGridsSettings.Password),
                                user.Accounts.OnlineGridsSettings.RemoteEditeeEmail);

        /// <summary>
        /// A default value has every flag false. Cancelled means the person backed out, and
        /// CanDeauthorise with DeleteFiles carries the Dropbox choice.
        /// </summary>
        public struct CanDeauthoriseResult
        {
            public bool CanDeauthorise { get; set; }
            public bool DeleteFiles { get; set; }
            public bool Cancelled { get; set; }
        }

        /// <summary>
        /// Both account flags are passed as false, so the message always uses the wording about
        /// automatic opening at start. The method returns true only for a Yes answer.
        /// </summary>
        public static async Task<bool> CanMakeStandardUser(UserViewModel user)
        {
            var result = await MessageBoxUtility.ShowAsync(GetDeauthorizeMessage(user, false, false), default(string),
                PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.None);
            return result == PlatformMessageBoxResult.Yes;
        }

        /// <summary>
        /// Any answer other than No continues to the Dropbox question.
        /// </summary>
        public static async Task<CanDeauthoriseResult> CanDeauthorize(UserViewModel user)
        {
            var result = await MessageBoxUtility.ShowAsync(
                GetDeauthorizeMessage(user, user.IsConnectedToDropboxAccount, user.IsConnectedToSyreVanAccount), default(string),
                PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.None);

            if (result == PlatformMessageBoxResult.No)
            {
                return new CanDeauthoriseResult { Cancelled = true };
            }

            return await CanDeauthorizeDropbox(user);
        }

        /// <summary>
        /// The primary-user line is added only for a user other than GridApp.User. The Dropbox
        /// wording takes precedence: a user connected to both Dropbox and an account gets only the
        /// Dropbox sentence.
        /// </summary>
        private static string GetDeauthorizeMessage(UserViewModel user, bool dropbox, bool syreVanAccount)
        {
            var message = user == GridApp.User ? string.Empty : string.Format(StringTranslator.T("{0} is currently the primary user.", "User Window"), user.Name) + System.Environment.NewLine + System.Environment.NewLine;

            if (dropbox)
            {
                message += string.Format(StringTranslator.T("Changing this will disable Remote Editing, managing Grid Player and sharing on Online Grids for {0}.", "User Window"), user.Name);
            }
            else if (syreVanAccount)
            {
                message += string.Format(StringTranslator.T("Changing this will disable managing Grid Player and sharing on Online Grids for {0}.", "User Window"), user.Name);
            }
            else
            {
                message += string.Format(StringTranslator.T("Changing this will stop {0} being automatically opened when {1} starts.", "User Window"), user.Name, PlatformUtility.AppName);
            }

            message += System.Environment.NewLine + System.Environment.NewLine + StringTranslator.T("Are you sure you want to continue?", "User Window");

            return message;
        }

        /// <summary>
        /// The question is asked only for a non-remote user connected to Dropbox. Otherwise the
        /// answer counts as Yes, which means keep the files. No, the default answer, means delete
        /// them, and Cancel returns Cancelled.
        /// </summary>
        internal static async Task<CanDeauthoriseResult> CanDeauthorizeDropbox(UserViewModel user)
        {
            var dropboxQuestion =
                user.IsConnectedToDropboxAccount && !user.IsRemoteUser
                    ? await MessageBoxUtility.ShowAsync(
                        string.Format(
                            StringTranslator.T(
                                "Do you want to leave a copy of your grid sets and files in the Dropbox account for '{0}'?", "User Window"), user.Name), default(string),
                        PlatformMessageBoxButton.YesNoCancel, PlatformMessageBoxResult.No)
                    : PlatformMessageBoxResult.Yes;

            if (dropboxQuestion == PlatformMessageBoxResult.Cancel)
            {
                return new CanDeauthoriseResult { Cancelled = true };
            }

            return new CanDeauthoriseResult { CanDeauthorise = true, DeleteFiles = dropboxQuestion == PlatformMessageBoxResult.No };
        }

        /// <summary>
        /// The Dropbox step runs only for non-remote users when disconnection is requested. For the
        /// account, licences are deleted only for non-remote users, but the device is unregistered
        /// in every case.
        /// </summary>
        internal static async Task DeauthorizeAsync(UserViewModel user, bool disconnectDropbox, bool deleteDropboxFiles)
        {
            if (!user.IsRemoteUser && disconnectDropbox)
            {
                await DeauthorizeDropboxAsync(user, deleteDropboxFiles);
            }

            if (user.IsConnectedToSyreVanAccount)
            {
                var onlineGridsClient = CreateClient(user);

                try
                {
                    if (!user.IsRemoteUser)
                    {
                        await onlineGridsClient.DeleteLicencesAsync(CancellationToken.None);
                    }

                    await onlineGridsClient.UnregisterDeviceAsync(onlineGridsClient.DeviceId, CancellationToken.None);
                }
                catch (Grid3Exception g) when (g.ErrorCode == Grid3ErrorCode.ConnectionUnavailable)
                {
                    // If the person answers No, the exception is rethrown before the credentials
                    // are reset, so the account link stays in place. Any other exception
                    // propagates in the same way.
                    if (await MessageBoxUtility.ShowAsync(
                        string.Format(
                            StringTranslator.T(
                                "{0} was unable to connect to the internet to update your account.  Would you like to continue?",
                                "User Window"), PlatformUtility.AppName), default(string),
                        PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.None) == PlatformMessageBoxResult.No)
                    {
                        throw;
                    }
                }

                // The reset happens only after the server calls succeed, or after the person
                // chooses to continue while offline.
                user.Accounts.OnlineGridsSettings.ResetCredentials();
                user.SaveLocal();
                user.SyreVanAccountError = null;
            }
        }

        /// <summary>
        /// Dropbox is marked suspended while access is being revoked. The finally block clears the
        /// flag even if disabling the token throws. A failure to delete files is only logged as a
        /// warning and does not stop the token from being disabled.
        /// </summary>
        internal static async Task DeauthorizeDropboxAsync(UserViewModel user, bool deleteFiles)
        {
            if (!user.Accounts.DropboxSettings.HasCredentials)
                return;

            user.Accounts.DropboxSettings.IsSuspended = true;

            try
            {
                var client = new DropboxClient(user, null);

                try
                {
                    if (deleteFiles)
                    {
                        await client.DeleteAll(CancellationToken.None);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WarnFormat("Could not delete all files in Dropbox: {0}", ex);
                }

                await client.DisableAccessToken();
            }
            finally
            {
                user.Accounts.DropboxSettings.IsSuspended = false;
            }
        }

        public static async Task<OnlineGridsMember> UpdateMemberAsync(UserViewModel user, CancellationToken cancellationToken = default)
        {
            var translationService = ServiceContainer.GlobalInstance.GetService<ITranslationService>();
            var locale = translationService.GetUiLocale(false);
            var onlineGridsClient = CreateClient(user);
            // The UI locale name is passed for both locale arguments.
            return await onlineGridsClient.UpdateMemberAsync(user, locale.Name, locale.Name, cancellationToken);
        }
    }
}
