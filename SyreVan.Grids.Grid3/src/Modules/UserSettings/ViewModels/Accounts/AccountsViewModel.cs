using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;

/// <summary>
/// The user's accounts: the Lorladex account, Dropbox (not while a computer control grid is shown) and remote editing,
/// each configured on a page of its own.
/// </summary>
public class AccountsViewModel : AccountsViewModelBase
{
    public AccountsViewModel(BrowserWindowViewModelBase window, bool isComputerControl)
        : base(window)
    {
        var user = GridApp.User;
        Lorladex = AddDisposable(new LorladexViewModel(window, this, user));
        Dropbox = AddDisposable(new DropboxViewModel(window, this, user, isComputerControl));
        RemoteEditing = AddDisposable(new RemoteEditingViewModel(window, this, user));
        Accounts = new AccountViewModelBase[] { Lorladex, Dropbox, RemoteEditing };
    }

    public LorladexViewModel Lorladex { get; }

    public DropboxViewModel Dropbox { get; }

    public RemoteEditingViewModel RemoteEditing { get; }
}
