/*
 * Abstract tab that groups the account pages under the translated name Accounts. Derived classes
 * fill Accounts, and saving this tab saves each account in turn.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;

public abstract class AccountsViewModelBase : BrowserTabViewModelBase
{
    public override string Name => StringTranslator.T("Accounts", "User Settings");

    public AccountViewModelBase[] Accounts { get; protected set; }

    protected AccountsViewModelBase(BrowserWindowViewModelBase window)
        : base(window)
    {
    }

    public sealed override void OnSave()
    {
        // Accounts must be set by the derived class before OnSave runs. The method is sealed, so
        // every save always reaches every account.
        foreach (var account in Accounts)
            account.OnSave();
    }
}
