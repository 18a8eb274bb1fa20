/*
 * Handles remote editing of another user's grid sets: it removes the local copy of a remote
 * editee's content and shows the translated prompts used around that process. The delete path
 * checks the editee and closing reason, awaits the user manager closing the current user, then
 * fetches the editee archive collection and deletes the editee's archive by folder name. The three
 * prompt methods each build one formatted message and return the message box task, so callers
 * await the chosen result.
 */
using System;
using System.Runtime;
using System.Threading.Tasks;
using SyreVan.Translation;
using SyreVan.IO;
using SyreVan.Annotations;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;

namespace SyreVan.Grids.Grid3.Framework.User
{
    public class RemoteEditingService : IRemoteEditingService
    {
        /// <summary>
        /// Used only to close the current user before the editee archive is deleted.
        /// </summary>
        private readonly IUserManager _userManager;

        public RemoteEditingService(IUserManager userManager)
        {
            _userManager = userManager;
        }

        /// <summary>
        /// Completes without action when the guard fails, so callers can await it on every view
        /// close.
        /// </summary>
        public async Task DeleteLocalEditeeContentAsync(UserViewModel editee, ViewClosingReason closingReason)
        {
            // Don't delete content if:
            // - we're not dealing with a remote editee
            // - we're not deliberately closing the grid set
            if (editee == null || !editee.IsRemoteUser || !IsClosingReasonValid(closingReason))
                return;

            Logger.Instance.Info("Deleting editee content for " + editee.FolderName);

            // Awaited before deletion. An exception here propagates and skips the delete, since
            // only DeleteArchive is inside the try.
            await _userManager.CloseUserAsync();

            // Fetched outside the try, so a failure here also propagates to the caller.
            IArchiveCollection localEditees = GetLocalEditees();
            try
            {
                // The editee's FolderName is the archive key; the false flag is passed through
                // unchanged.
                localEditees.DeleteArchive(editee.FolderName, false);
            }
            catch (Exception)
            {
                // The exception is swallowed and only logged without its details, so the returned
                // task still completes normally after a failed delete.
                Logger.Instance.Error("Failed to delete editee content for " + editee.FolderName);
            }
        }

        private static bool IsClosingReasonValid(ViewClosingReason closingReason)
        {
            // Only these two reasons allow deletion; any other reason keeps the local content.
            return closingReason == ViewClosingReason.UserClosing || closingReason == ViewClosingReason.AppExiting;
        }

        [ExposedForTesting(Description = "Bypass GridApp call. Too much risk and work to refactor GridApp.")]
        protected virtual IArchiveCollection GetLocalEditees()
        {
            // Virtual so a test subclass can return its own collection instead of reading the
            // app-wide data store.
            return GridApp.DataStore.GetArchiveCollection(ArchiveContentType.Editee);
        }

        /// <summary>
        /// Prompt user to delete editee archives (if applicable).
        /// </summary>
        public Task<PlatformMessageBoxResult> ShowDataDeleteMessageBoxAsync(string editeeName)
        {
            // The three paragraphs are joined with blank lines before formatting, so {0} in each
            // becomes editeeName. Cancel is the default result, and the lambda labels the buttons:
            // Yes is Remove, No is Keep, and anything else is Cancel.
            return MessageBoxUtility.ShowAsync(
                string.Format(
                StringTranslator.T("We recommend removing the local copy of {0}'s grid sets in order to minimise data risk.", "User Settings Accounts") + System.Environment.NewLine + System.Environment.NewLine +
                StringTranslator.T("{0}'s grid sets will be downloaded again when you next start remote editing.", "User Settings Accounts") + System.Environment.NewLine + System.Environment.NewLine + 
                StringTranslator.T("Would you like to remove your local copy of the grid sets for {0}?", "User Settings Accounts"),
                editeeName),
                StringTranslator.T("Ending Remote Editing", "User Settings Accounts"),
                PlatformMessageBoxButton.YesNoCancel,
                PlatformMessageBoxResult.Cancel,
                r =>
                    {
                        return r == PlatformMessageBoxResult.Yes ? StringTranslator.T("Remove") :
                               r == PlatformMessageBoxResult.No ? StringTranslator.T("Keep") :
                               StringTranslator.T("Cancel");
                    }
            );
        }

        /// <summary>
        /// Prompt user to allow shared access to their grid sets.
        /// </summary>
        /// <param name="email">Remote editor email address.</param>
        public Task<PlatformMessageBoxResult> ShowDataSharingMessageBoxAsync(string email)
        {
            // Held in one variable so the quoted text in the message and the OK button label stay
            // identical.
            string consentButtonText = StringTranslator.T("I agree");

            // In the format string, {0} is the consent button text and {1} is the remote editor's
            // email.
            return MessageBoxUtility.ShowAsync(
                string.Format(
                StringTranslator.T("By clicking '{0}' I give permission for {1} to have access to and edit my grid sets.", "User Settings Accounts") + System.Environment.NewLine + System.Environment.NewLine +
                StringTranslator.T("Your grid sets may contain personal information if they have been edited to do so, but no other data associated with your user account will be shared with the remote editor.", "User Settings Accounts") + System.Environment.NewLine + System.Environment.NewLine +
                StringTranslator.T("You can remove remote editing permissions in the Remote editing dialog at a later stage.", "User Settings Accounts"),
                consentButtonText,
                email),
                StringTranslator.T("Your Data", "User Settings Accounts"),
                PlatformMessageBoxButton.OKCancel,
                PlatformMessageBoxResult.Cancel,
                r =>
                {
                    // Only OK gets the consent label; any other result shows Cancel.
                    return r == PlatformMessageBoxResult.OK ? consentButtonText :
                                                              StringTranslator.T("Cancel");
                }
            );
        }

        /// <summary>
        /// Prompt user to invite remote editor to sign up.
        /// </summary>
        /// <param name="email">Remote editor email address.</param>
        public Task<PlatformMessageBoxResult> ShowInviteMessageBoxAsync(string email)
        {
            // Unlike the other two prompts, this one defaults to Yes and passes null for both the
            // title and the button label mapper.
            return MessageBoxUtility.ShowAsync(
                string.Format(
                StringTranslator.T("{0} does not have a Lorladex account. Would you like to send them an email to invite them to sign up?", "User Settings Accounts"),
                email),
                null,
                PlatformMessageBoxButton.YesNo,
                PlatformMessageBoxResult.Yes,
                null
            );
        }
    }
}
