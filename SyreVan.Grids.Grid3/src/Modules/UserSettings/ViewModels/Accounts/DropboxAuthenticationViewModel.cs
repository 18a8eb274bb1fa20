/*
 * Web sign-in page for Dropbox. It opens the Dropbox authorize URL for the current UI culture and
 * sorts each navigated URL into failure or success. On success it reads the token from the URL.
 * With a user, the token goes through the existing-files check before it is applied. Without a
 * user, it is handed to the sign-in info for validation. After a successful sign-in it runs the
 * caller's action, or saves the user and returns to the root page.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using static SyreVan.Grids.Grid3.Framework.Synchronisation.OnlineGridsService;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;

public class DropboxAuthenticationViewModel : WebAuthenticationViewModel
{
    private readonly Action _finishedAuthenticatedAction;
    private readonly OnlineGridsSignInInfo _signInInfo;

    private static string UILocale => ServiceContainer.GlobalInstance.GetService<ITranslationService>().DesiredUICultureName;

    private static string _title => StringTranslator.T("Dropbox", "User Settings Accounts");

    public DropboxAuthenticationViewModel(BrowserWindowViewModelBase parent, UserViewModel user, Action finishedAuthenticatedAction = null) : base(
        parent, _title, DropboxClient.GetAuthorizeUrl(UILocale), user)
    {
        _finishedAuthenticatedAction = finishedAuthenticatedAction;
    }

    /// <summary>
    /// This constructor passes no user to the base. SetAccessTokenFromSuccessUrl then falls back to
    /// _signInInfo whenever User is null.
    /// </summary>
    public DropboxAuthenticationViewModel(BrowserWindowViewModelBase parent, OnlineGridsSignInInfo signInInfo, Action finishedAuthenticatedAction) : base(
        parent, _title, DropboxClient.GetAuthorizeUrl(UILocale))
    {
        _signInInfo = signInInfo;
        _finishedAuthenticatedAction = finishedAuthenticatedAction;
    }

    protected override bool IsFailureUrl(Uri url)
    {
        // A redirect to the Dropbox home page, or an access_denied error in the URL, counts as a
        // refused approval. It sets the error text the user sees.
        if (url.OriginalString.StartsWith("https://www.dropbox.com/home") || url.OriginalString.Contains("error=access_denied"))
        {
            Error = StringTranslator.T("Connection approval couldn't be completed. Click the back button to try again.", "User Settings");
            return true;
        }

        return false;
    }

    protected override bool IsSuccessUrl(Uri url)
    {
        // Success is matched on the start of the absolute URI of the redirect receiver, so any
        // query after it is allowed.
        return url.AbsoluteUri.StartsWith("https://www.dropbox.com/oauth2/redirect_receiver");
    }

    protected override async Task<bool> SetAccessTokenFromSuccessUrl(Uri url)
    {
        var token = new DropboxClient(User).ParseToken(url);

        if (User is not null)
            return await CheckForExistingFilesAndApplyCredentials(this, token, User);

        // When there is no user, the sign-in info decides whether the token is accepted.
        return await _signInInfo.ValidateDropboxSettings(token);
    }

    /// <summary>
    /// Static so other account pages can reuse it. The utility decides whether a conflict exists
    /// and only then calls the callback. That callback computes the prompt counts before moving to
    /// the UI thread.
    /// </summary>
    public static async Task<bool> CheckForExistingFilesAndApplyCredentials(BrowserTabViewModelBase tab, string token, UserViewModel user, Action onResolved = null)
    {
        var dropboxClient = new DropboxClient(user);
        return await DropboxAccountUtility.CheckForExistingFilesAndApplyCredentials(dropboxClient, token, user,
            async () =>
            {
                var dropboxResolutionVM = new DropboxExistingFilesResolutionViewModel(tab.Window, tab.Name, dropboxClient, token, user, onResolved);

                await dropboxResolutionVM.PreparePromptContentAsync();

                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                {
                    // Back navigation is forced on and the tab returns to its root before the
                    // resolution page is pushed. This way back leads from the prompt to the root
                    // and not to the sign-in page.
                    tab.Window.Tabs.IsBackEnabledOverride = true;
                    tab.GoToRoot(true);
                    tab.Window.Tabs.GoToPage(dropboxResolutionVM, false);

                }, priority: InvokePriority.Render);
            });
    }

    protected override void OnAuthenticated(bool success)
    {
        if (!success)
            return;

        (_finishedAuthenticatedAction ?? (() =>
        {
            FinishAuthentication(this, User);
        })).Invoke();
    }

    public static void FinishAuthentication(BrowserTabViewModelBase tab, UserViewModel user)
    {
        user.SaveLocal();

        tab.GoToRoot(true);
    }
}
