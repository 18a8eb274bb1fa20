/*
 * Builds the user window with four tabs in order: user, accounts, licences and help. The
 * constructor argument chooses which tab opens first.
 */
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	/// <summary>The user window: the user (profile and backup), the user's accounts (remote editing among them), licences and help.</summary>
	public class UsersWindowViewModel : BrowserWindowViewModelBase
	{
		public UsersWindowViewModel(UsersWindowTab selectedTab)
		{
			var users = AddDisposable(new InfoViewModel(this, GridApp.User));
			var accounts = AddDisposable(new AccountsViewModel(this, false));
			Tabs.Items.Add(users);
			Tabs.Items.Add(accounts);
			// The licence tab receives a factory that creates its buttons for the tab it is given.
			Tabs.Items.Add(AddDisposable(new LicenceTabViewModel(this, t => new LicenceButtonsViewModel(t))));
			Tabs.Items.Add(AddDisposable(new HelpTabViewModel(this)));

			switch (selectedTab)
			{
				case UsersWindowTab.Users:
					Tabs.SelectedTab = users;
					break;
				// Remote editing opens the accounts tab and immediately runs its configure
				// command.
				case UsersWindowTab.RemoteEditing:
					Tabs.SelectedTab = accounts;
					accounts.RemoteEditing.ConfigureCommand.Execute(null);
					break;
				// Any other value restores the selected tab from the tab history.
				default:
					BrowserTabHistory.SetSelectedTab(this);
					break;
			}
		}

		public override string WindowTitle => T("Users", "User Window");

		public override string CancelText => T("Close", "General");
	}
}
