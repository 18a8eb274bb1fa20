/*
 * Static helpers for the online grids account: requesting password resets, disconnecting, signing
 * in, transferring licences, switching servers and finding a local user by email. The form-driven
 * helpers run their work inside FormViewModel.DoAsyncAction, which gets a progress style and a
 * callback returning an IDisposable used to disable navigation while the action runs.
 * DoWithOnlineGridsErrorHandling turns the outcome of a callback into an error string and records
 * sign-in failures on the user. TransferLicencesAsync uses it twice in order: it first registers
 * the device with the stored or supplied password, and only if that succeeds does it hand the
 * registered client to the licence manager.
 */
using SyreVan.Services;
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using ComponentModel;
    using Framework.Licencing;
    using Framework.Util;
    using Grids.Grid3.Modules.GridExplorer.ViewModels;
    using Logging;
    using Storage;
    using Storage.Synchronisation;
    using Storage.Synchronisation.OnlineGrids;
    using Modules.Windows.Framework.ViewModels;

    using Services;

    using Framework;
    using Framework.Synchronisation;
    using Framework.UI;
    using Translation;
    using Modules.Windows.User.ViewModels;

    public static class LorladexAccountUtility
    {
        /// <summary>
        /// The translated text has the address substituted for {0}; the form-driven Reset shows it
        /// only after the request has completed.
        /// </summary>
        public static string GetResetConfirmationMessage(string email)
        {
            return string.Format(StringTranslator.T("Instructions for resetting your password have been emailed to {0}."), email);
        }

        /// <summary>
        /// The returned task is not awaited here, so any failure of the reset request reaches the
        /// caller only when it awaits the task.
        /// </summary>
        public static Task Reset(UserViewModel user, string email)
        {
            var device = OnlineGridsService.CreateOnlineGridsDevice(user);
            return OnlineGridsConnector.ResetPasswordAsync(device, email);
        }

        /// <summary>
        /// Returns the result of DoAsyncAction; the address comes from the user's stored online
        /// grids settings and is treated as non-null.
        /// </summary>
        public static async Task<bool> Reset(UserViewModel user, FormViewModel form, Func<IDisposable> disableNavigationCallback)
        {
            return await form.DoAsyncAction(FormSubmitProgressStyle.NextOperation, async () =>
            {
                form.SetStatusSubmitting(StringTranslator.T("Requesting password reset..."));
                var email = user.Accounts.OnlineGridsSettings.Email;
                // If the request throws, the next line is not reached, so the confirmation never
                // appears for a failed request.
                await Reset(user, email!);
                form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Info, GetResetConfirmationMessage(email!));

            }, disableNavigationCallback);
        }

        public static async Task Disconnect(UserViewModel user, FormViewModel form, Func<IDisposable> disableNavigationCallback, bool skipLorladexAccountMessage)
        {
            // Clears any earlier status before the optional prompt, so an old message is not shown
            // beside it.
            form.ResetStatus();

            // When the message is skipped there is no prompt, and the result is the default value
            // of its type.
            var deauthorizeResult = skipLorladexAccountMessage ? default : await OnlineGridsService.CanDeauthorize(user);
            // A cancelled prompt returns before any server call, leaving the account connected and
            // the form idle.
            if (deauthorizeResult.Cancelled) return;

            await form.DoAsyncAction(FormSubmitProgressStyle.NextOperation, async () =>
            {
                form.SetStatusSubmitting(StringTranslator.T("Disconnecting account..."));
                await OnlineGridsService.DeauthorizeAsync(user, deauthorizeResult.CanDeauthorise, deauthorizeResult.DeleteFiles);
                // Clears the "Disconnecting account..." status once deauthorisation has finished.
                form.ResetStatus();

            }, disableNavigationCallback);
        }

        /// <summary>
        /// Returns an error message, or null on success or when there is no SyreVan account to
        /// transfer from.
        /// </summary>
        public static async Task<string?> TransferLicencesAsync(UserViewModel user, string? password = null)
        {
            if (user.IsConnectedToSyreVanAccount == false)
            {
                // Clears any earlier account error so the UI does not keep showing it for a user
                // who is not connected.
                user.SyreVanAccountError = null;
                return null;
            }

            Logger.Instance.Info("Attempting to activate online grids licence keys");
            // Assigned inside the first callback so the second step can reuse the registered
            // client; it stays null if building the client throws.
            OnlineGridsClient? client = null;
            // Passing true means a sign-in failure at this step marks the stored password as
            // invalid, which the licence step (false) never does.
            var error = await DoWithOnlineGridsErrorHandling(user, "Error transferring licences", true, async () =>
            {
                // Both the supplied and the stored password go through StringEncrypter.Decrypt, so
                // a supplied password is expected in the same encrypted form that is saved.
                client = new OnlineGridsClient(OnlineGridsService.CreateOnlineGridsDevice(user), user.Accounts.OnlineGridsSettings.Email!,
                    StringEncrypter.Decrypt(password ?? user.Accounts.OnlineGridsSettings.Password!));
                await client.RegisterDeviceAsync();

                // The supplied password is saved only after registration succeeded, so a wrong
                // password never replaces the stored one.
                if (password != null)
                {
                    user.Accounts.OnlineGridsSettings.Password = password;
                    user.Save(true, true);
                }

                return null;
            });

            // The licence step runs only when registration gave no error and the client was built.
            if (string.IsNullOrEmpty(error) && client != null)
            {
                error = await DoWithOnlineGridsErrorHandling(user, "Error transferring licences", false, async () =>
                {
                    var manager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
                    return await manager.TransferLicencesAsync(user, client);
                });
            }

            return error;
        }

        /// <summary>
        /// The result is the callback's own string, otherwise the message of a sign-in exception,
        /// otherwise the message of any other exception, otherwise null. Only the first two are
        /// stored in SyreVanAccountError. For example, a network exception leaves
        /// SyreVanAccountError null but still returns its Message.
        /// </summary>
        public static async Task<string?> DoWithOnlineGridsErrorHandling(UserViewModel user, string errorMessage, bool onlineGridsErrorIndicatesInvalidPassword, Func<Task<string?>> callback)
        {
            string? accountError = null;
            Exception? otherError = null;
            
            try
            {
                accountError = await callback();
                
                // The invalid-password flag is cleared only when the callback finished without
                // throwing and the caller asked for that.
                if (onlineGridsErrorIndicatesInvalidPassword)
                {
                    user.HasInvalidSyreVanPassword = false;
                }
            }
            catch (Grid3Exception ex) when (ex.ErrorCode == Grid3ErrorCode.Grid3OnlineGridsSignInUnsuccessful)
            {
                if (onlineGridsErrorIndicatesInvalidPassword)
                {
                    user.HasInvalidSyreVanPassword = true;
                }
                
                accountError = ex.Message;
            }
            catch (Exception ex)
            {
                otherError = ex;
            }

            if (accountError != null || otherError != null)
            {
                // Other exceptions are logged with their full ToString text, while callers get
                // only their Message.
                Logger.Instance.Warn($"{errorMessage}: {accountError ?? otherError?.ToString()}");
            }
            user.SyreVanAccountError = accountError;
            return accountError ?? otherError?.Message;
        }

        /// <summary>
        /// The device is registered before any setting changes, so a failed registration leaves the
        /// user's accounts as they were.
        /// </summary>
        public static async Task LoginAsync(BrowserTabViewModelBase tab, FormViewModel form, UserViewModel user,
            string email, string password, CancellationToken cancellationToken)
        {
            form.SetStatusSubmitting(StringTranslator.T("Signing in...", "User Window"));
            var client = new OnlineGridsClient(OnlineGridsService.CreateOnlineGridsDevice(user), email, StringEncrypter.Decrypt(password));
            await client.RegisterDeviceAsync(cancellationToken);
            // Dropbox credentials are cleared before the member sync and stay cleared even when
            // the catch below restores the online grids state.
            user.Accounts.DropboxSettings.ResetCredentials();
            user.Accounts.OnlineGridsSettings.SetCredentials(email, password);

            try
            {
                var member = await client.GetMemberAsync(cancellationToken);
                await user.SettingsSync.UpdateSettingsFromOnlineGridsMember(member, true);
                form.ResetStatus();
            }
            catch
            {
                // Undoes the SetCredentials call so a failed member fetch or sync leaves no online
                // grids credentials stored, then rethrows to the caller.
                user.Accounts.OnlineGridsSettings.ResetCredentials();
                throw;
            }
        }

        /// <summary>
        /// Signs in without touching any stored user; the returned info holds the credentials and
        /// member for the caller to apply later.
        /// </summary>
        public static async Task<OnlineGridsSignInInfo> LoginAsync(BrowserTabViewModelBase tab, FormViewModel form,
            string email, string password, CancellationToken cancellationToken)
        {
            form.SetStatusSubmitting(StringTranslator.T("Signing in...", "User Window"));
            
            // This is a new user (if not a new Lorladex account)
            var client = new OnlineGridsClient(OnlineGridsService.CreateOnlineGridsDevice(false), email, StringEncrypter.Decrypt(password));
            await client.RegisterDeviceAsync(cancellationToken);
            
            var member = await client.GetMemberAsync(cancellationToken);
            var info = new OnlineGridsSignInInfo(email, password, member!);

            // The Dropbox check runs only when NewUserUtility allows it, so otherwise the info
            // reports no valid Dropbox settings.
            if (NewUserUtility.CanAttemptNewUserDropboxConnection())
            {
                await info.ValidateDropboxSettings();
            }

            form.ResetStatus();
            return info;
        }

        /// <summary>
        /// Returns true when the email is exactly one of the two switch strings and the server
        /// setting was changed, so the caller can skip a normal sign-in; otherwise it returns false
        /// with nothing changed.
        /// </summary>
        public static bool ToggleOnlineGridsUrl(FormViewModel form, string email)
        {
            if (email == "@staging@")
            {
                OnlineGridsConnector.IsStaging = true;
                form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Info, StringTranslator.T("You are now using the staging server.", "General"));
                return true;
            }
            if (email == "@live@")
            {
                OnlineGridsConnector.IsStaging = false;
                form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Info, StringTranslator.T("You are now using the live server.", "General"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares stored emails without regard to case and returns the first match, or the
        /// default null when there is none.
        /// </summary>
        public static UserViewModel GetExistingUser(string email)
        {
            return GridApp.Users.FirstOrDefault(x => 
                string.Equals(x.Accounts.OnlineGridsSettings.Email, email, StringComparison.OrdinalIgnoreCase));
        }
    }
}
