/*
 * Dropbox page in the account settings. It reads the connection state and account email from the
 * user and picks the icon by platform. It gives a reason text whenever Dropbox cannot be used.
 * Commands yields one command: Disconnect when connected, or Connect otherwise. Connect raises
 * SignInRequested first so handlers can cancel before the authentication page opens. The
 * constructor listens for changes to the user's Lorladex connection and re-raises
 * UnavailableDescription, which in turn drives IsAccountEnabled and TabDescription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using static SyreVan.Grids.Grid3.Framework.Synchronisation.OnlineGridsService;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;

public class DropboxViewModel : WebAuthenticatedAccountViewModelBase
{
    private readonly bool _isComputerControl;

    /// <summary>
    /// A handler that sets Cancel stops the Connect command from opening the sign-in page.
    /// </summary>
    public event EventHandler<CancelEventArgs> SignInRequested;

    public override bool IsConnected => User.IsConnectedToDropboxAccount;

    protected override string ConnectedAccountName
        => User.Accounts.DropboxSettings.Email;

    public override string Name => StringTranslator.T("Dropbox", "User Settings Accounts");

    /// <summary>
    /// On Mac the image is a named resource; on other platforms it is a resource path.
    /// </summary>
    public override string Image => PlatformUtility.PlatformType != PlatformType.Mac
        ? "/Resources/ServiceIcons/Dropbox.png"
        : "dropboxIcon";

    protected override string AvailableDescription => StringTranslator.T("Synchronise your devices and enable Remote Editing.", "User Settings Accounts");

    /// <summary>
    /// The checks run in order and the first match wins. Computer-control mode comes first, then a
    /// missing Lorladex connection. The Lorladex error case applies only while Dropbox is not
    /// connected. Otherwise the base value is used.
    /// </summary>
    public override string UnavailableDescription
    {
        get
        {
            if (_isComputerControl)
                return StringTranslator.T("Dropbox cannot be configured while a computer control grid set is open.", "User Settings Accounts");

            if (!User.IsConnectedToSyreVanAccount)
                return StringTranslator.T("Dropbox is not available because you are not connected to a Lorladex account.", "User Settings Accounts");

            if (!User.IsConnectedToDropboxAccount && User.SyreVanAccountError != null)
                return StringTranslator.T("Dropbox is not available because there was an error connecting to your Lorladex account.", "User Settings Accounts");

            return base.UnavailableDescription;
        }
    }

    /// <summary>
    /// An iterator, so the connection state is read each time the sequence is enumerated, not when
    /// the property is fetched. The user is captured once so the command lambdas keep the same
    /// instance.
    /// </summary>
    public override IEnumerable<WebAuthenticatedAccountCommandViewModel> Commands
    {
        get
        {
            var iconLoader = ServiceContainer.GlobalInstance.GetService<Grid3.Framework.UI.IIconLoader>();
            var user = User;
            var isMac = PlatformUtility.PlatformType == PlatformType.Mac;

            if (IsConnected)
            {
                yield return new WebAuthenticatedAccountCommandViewModel(
                    string.Format(StringTranslator.T("Disconnect {0} from {1}.", "User Settings Accounts"), ConnectedAccountName, Name),
                    StringTranslator.T("Disconnect", "User Settings Accounts"), new RelayCommand(async () =>
                    {
                        // Only a successful disconnect refreshes every bound property and returns
                        // to the root page. On failure the page stays as it was.
                        if (await DropboxAccountUtility.Disconnect(user, Form, DisableNavigation))
                        {
                            NotifyOfAllPropertiesChanged();

                            GoToRoot(true);
                        }
                    }), isMac ? "deleteIcon" : iconLoader.LoadIcon(Grid3.Framework.UI.IconName.CellClear),
                    StringTranslator.T("Disconnect", "User Settings Accounts"), false);
            }
            else
            {
                yield return new WebAuthenticatedAccountCommandViewModel(
                    string.Format(StringTranslator.T("Connect to {0}.", "User Settings Accounts"), Name),
                    StringTranslator.T("Connect", "User Settings Accounts"), new RelayCommand(() =>
                    {
                        // The args start uncancelled, so with no handler attached the sign-in page
                        // always opens.
                        var cancelArgs = new CancelEventArgs();

                        SignInRequested?.Invoke(this, cancelArgs);

                        if (!cancelArgs.Cancel)
                            GoToPage(new DropboxAuthenticationViewModel(Window, user));

                    }), isMac ? "dropboxIcon" : iconLoader.LoadIcon(Grid3.Framework.UI.IconName.Dropbox),
                    StringTranslator.T("Connect", "User Settings Accounts"), PlatformUtility.PlatformType == PlatformType.Mac);
            }
        }
    }

    public DropboxViewModel(BrowserWindowViewModelBase window, BrowserTabViewModelBase parent, UserViewModel user, bool isComputerControl) : base(window, parent, user)
    {
        _isComputerControl = isComputerControl;

        // Without this handler, changes to the Lorladex connection would not refresh the reason
        // text or the enabled state.
        this.AddPropertyChangedEventHandler(() => user.IsConnectedToSyreVanAccount, (s, e) =>
        {
            NotifyOfPropertyChange(nameof(UnavailableDescription));
        });
    }
}
