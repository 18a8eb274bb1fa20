/*
 * Helpers for the Dropbox account pages. Disconnect asks the user to confirm, then checks whether
 * deauthorising is allowed, then runs it inside the form's progress action.
 * CheckForExistingFilesAndApplyCredentials applies a new access token only when existing remote
 * files do not clash with local synchronised files. Otherwise it sends the user to resolve the
 * clash first. DropboxUnauthorizedNotification queues the notice shown once the connection has
 * been lost.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using static SyreVan.Grids.Grid3.Framework.Synchronisation.OnlineGridsService;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Framework.Synchronisation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    public static class DropboxAccountUtility
    {
        public static async Task<bool> Disconnect(UserViewModel user, SyreVan.ComponentModel.FormViewModel form, Func<IDisposable> disableNavigationCallback)
        {
            // Only a Yes answer goes on. No, or closing the box, falls through to return false.
            if (await MessageBoxUtility.ShowAsync(StringTranslator.T("Are you sure you want to disconnect from Dropbox?  This will disable Remote Editing.", "User Window"), messageBoxButton: PlatformMessageBoxButton.YesNo) == PlatformMessageBoxResult.Yes)
            {
                var canDeauthorizeResult = await OnlineGridsService.CanDeauthorizeDropbox(user);
                // When deauthorising is not allowed, nothing happens and the method returns false.
                if (canDeauthorizeResult.CanDeauthorise)
                {
                    // The method's result is whatever the form's action reports. The
                    // navigation-disabling callback is handed to the form's action.
                    return await form.DoAsyncAction(SyreVan.ComponentModel.FormSubmitProgressStyle.SectionProgress, async () =>
                    {
                        form.SetStatusSubmitting(StringTranslator.T("Disconnecting from Dropbox...", "User Settings Accounts"));
                        // The check result also decides whether the synchronised files are
                        // deleted.
                        await OnlineGridsService.DeauthorizeDropboxAsync(user, canDeauthorizeResult.DeleteFiles);
                        form.ResetStatus();
                    }, disableNavigationCallback);
                }
            }

            return false;
        }

        public static async Task<bool> CheckForExistingFilesAndApplyCredentials(DropboxClient client, string accessToken, UserViewModel user, Func<Task> goToExistingFilesResolution)
        {
            // Local files are looked at only when the remote account already has files.
            if (await client.CheckForExistingFiles(accessToken))
            {
                // GridSetsInfo.info is left out of the count (case-insensitive), so a local folder
                // holding only that file counts as empty.
                var localFiles = GridApp.DropboxManager.GetSynchronisedFiles()
                    .Where(f => !string.Equals(f.Name, "GridSetsInfo.info",
                        StringComparison.OrdinalIgnoreCase));
                if (localFiles.Any())
                {
                    // A clash stops here without applying the token. The resolution flow takes
                    // over.
                    await goToExistingFilesResolution();
                    return false;
                }
            }

            // The token is applied when the remote side is empty or no local grid files exist.
            await client.ApplyToken(accessToken);
            return true;
        }

        public static void DropboxUnauthorizedNotification()
        {
            // Uses the information symbol and the environment control colour. The last two
            // arguments are passed as null.
            Notification.Enqueue(
                StringTranslator.T("You have been disconnected from Dropbox.", "Grid Viewer"),
                new LibrarySymbol("[GRID3X]information.wmf"),
                CommandCategories.EnvironmentControl.DefaultColour,
                null, null);
        }
    }
}
