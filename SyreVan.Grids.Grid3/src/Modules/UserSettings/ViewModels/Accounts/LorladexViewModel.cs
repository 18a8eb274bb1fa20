/*
 * Account settings entry for the Lorladex account. Its state, email and error all come from the
 * shared UserViewModel. Commands is an iterator, so every enumeration builds new command items
 * from the current state. The view gets a new list whenever a Commands change is raised: after a
 * disconnect or reset finishes, or when the user's invalid-password flag changes. Connected users
 * get account-management actions, some of which depend on the platform, and signed-out users get
 * create and sign-in actions.
 */
using System;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
	public class LorladexViewModel : WebAuthenticatedAccountViewModelBase
	{
		public override bool IsConnected => User.IsConnectedToSyreVanAccount;
		protected override string ConnectedAccountName => User.Accounts.OnlineGridsSettings.Email;
		public override string Name => CasingHelper.GetOperatingSystemCase(StringTranslator.T("Lorladex Account", "User Settings Accounts"));
		/// <summary>
		/// On Windows the image is a resource key, and on other platforms it is a path to a PNG.
		/// </summary>
		public override string Image => PlatformUtility.PlatformType == PlatformType.Windows ? "lorladexAccountKnowledgeBaseIcon" : "/Resources/ServiceIcons/lorladex_s.png";
		public override string SummaryError => User.SyreVanAccountError;
		protected override string AvailableDescription => PlatformUtility.PlatformType == PlatformType.Windows ? StringTranslator.T("Sign in on multiple devices and share on Online Grids.", "User Settings Accounts") : StringTranslator.T("Access Online Grids and download grid sets.", "User Settings Accounts");
		public override IEnumerable<WebAuthenticatedAccountCommandViewModel> Commands
		{
			get
			{
				// The icon service and Form are captured once per enumeration, and the command
				// lambdas use the local form rather than reading the property again.
				IIconLoader iconLoader = ServiceContainer.GlobalInstance.GetService<IIconLoader>();
				var form = Form;
				bool onWindows = PlatformUtility.PlatformType == PlatformType.Windows;

				if (IsConnected)
				{
					// Disconnect is offered only on Windows.
					if (onWindows)
						yield return new WebAuthenticatedAccountCommandViewModel(string.Format(StringTranslator.T("Disconnect {0} from {1}.", "User Settings Accounts"), ConnectedAccountName, Name), StringTranslator.T("Disconnect", "User Settings Accounts"), new RelayCommand(async () => { await LorladexAccountUtility.Disconnect(User, form, DisableNavigation, false); NotifyOfPropertyChange(nameof(Commands)); }), "deleteIcon", StringTranslator.T("Disconnect", "User Settings Accounts"), false);
					// The result of Reset is stored in _sentPasswordReset, so after the change
					// notification the list gains the re-enter-password command when an email was
					// sent.
					yield return new WebAuthenticatedAccountCommandViewModel(string.Format(StringTranslator.T("Email {0} a link to reset this password.", "User Settings Accounts"), ConnectedAccountName), CasingHelper.GetOperatingSystemCase(StringTranslator.T("Reset password", "User Settings Accounts")), new RelayCommand(async () => { bool reset = await LorladexAccountUtility.Reset(User, form, DisableNavigation); _sentPasswordReset = reset; NotifyOfPropertyChange(nameof(Commands)); }), onWindows ? "resetIcon" : iconLoader.LoadIcon(IconName.Retry), StringTranslator.T("Reset", "User Settings Accounts"), false);
					// Shown when the user's password is flagged as invalid, or after this view
					// model has sent a reset email.
					if (User.HasInvalidSyreVanPassword || _sentPasswordReset)
						yield return new WebAuthenticatedAccountCommandViewModel(StringTranslator.T("Enter a new password for this account.", "User Settings Accounts"), StringTranslator.T("Re-enter password", "User Settings Accounts"), new RelayCommand(() => { form.ResetStatus(); GoToPage(new LorladexUpdatePasswordViewModel(Window, User)); }), onWindows ? "existingAccountIcon" : iconLoader.LoadIcon(IconName.User), StringTranslator.T("Re-enter", "User Settings Accounts"), true);
					// Account deletion is offered only on iPadOS and is drawn in red; the command
					// only opens a separate page.
					if (PlatformUtility.PlatformType == PlatformType.iPadOS)
						yield return new WebAuthenticatedAccountCommandViewModel(StringTranslator.T("Delete your Lorladex Account. This will remove all grid sets and settings from this device and sign you out of Grid for iPad.", "User Settings Accounts")
						+ Environment.NewLine + Environment.NewLine
						+ StringTranslator.T("If this device is licenced via Lorladex Account, you will lose access to Grid for iPad.", "User Settings Accounts")
						+ Environment.NewLine + Environment.NewLine
						+ StringTranslator.T("This action is irreversible.", "User Settings Accounts"), CasingHelper.GetOperatingSystemCase(StringTranslator.T("Permanently Delete Account", "User Settings Accounts")), new RelayCommand(() => { form.ResetStatus(); GoToPage(new LorladexDeleteAccountViewModel(Window, User)); }), iconLoader.LoadIcon(IconName.CellClear), StringTranslator.T("Delete", "User Settings Accounts"), true, Colors.Red);
				}
				else
				{
					yield return new WebAuthenticatedAccountCommandViewModel(StringTranslator.T("Create a new Lorladex account.", "User Settings Accounts"), CasingHelper.GetOperatingSystemCase(StringTranslator.T("New account", "User Settings Accounts")), new RelayCommand(() => GoToPage(new LorladexCreateAccountViewModel(Window, User))), onWindows ? "newAccountIcon" : iconLoader.LoadIcon(IconName.UserAdd), StringTranslator.T("Create", "User Settings Accounts"), true);
					// The existing-account page is opened with null as its third argument.
					yield return new WebAuthenticatedAccountCommandViewModel(StringTranslator.T("Sign in to an existing Lorladex account.", "User Settings Accounts"), CasingHelper.GetOperatingSystemCase(StringTranslator.T("Existing account", "User Settings Accounts")), new RelayCommand(() => GoToPage(new LorladexAuthenticationViewModel(Window, User, null))), onWindows ? "existingAccountIcon" : iconLoader.LoadIcon(IconName.User), CasingHelper.GetOperatingSystemCase(StringTranslator.T("Sign in", "User Window")), true);
				}
			}
		}

		/// <summary>
		/// Set only by the reset command and never cleared here, so it lasts for the life of this
		/// view model.
		/// </summary>
		private bool _sentPasswordReset;

		public LorladexViewModel(BrowserWindowViewModelBase window, BrowserTabViewModelBase parent, UserViewModel user) : base(window, parent, user)
		{
			// Keeps SummaryError and the command list in step with changes on the user object.
			this.AddPropertyChangedEventHandler(() => user.SyreVanAccountError, (_, __) => NotifyOfPropertyChange(nameof(SummaryError)));
			this.AddPropertyChangedEventHandler(() => user.HasInvalidSyreVanPassword, (_, __) => NotifyOfPropertyChange(nameof(Commands)));
		}
	}
}
