/*
 * Base for account settings pages that keep a UserViewModel and expose a list of command items for
 * a gallery. Each item holds a description, header, command, image, preview text, whether it opens
 * another page, and an optional text colour.
 */
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
	public abstract class WebAuthenticatedAccountViewModelBase : AccountViewModelBase
	{
		public UserViewModel User { get; }

		protected WebAuthenticatedAccountViewModelBase(BrowserWindowViewModelBase window, BrowserTabViewModelBase parent, UserViewModel user) : base(window, parent)
		{
			User = user;
		}

		public abstract IEnumerable<WebAuthenticatedAccountCommandViewModel> Commands { get; }

		public override void OnNavigated()
		{
			// All properties are re-raised first, so a page returned to from a sub-page shows the
			// current account state.
			NotifyOfAllPropertiesChanged();
			base.OnNavigated();
		}
	}

	public sealed class WebAuthenticatedAccountCommandViewModel : GalleryItemViewModel<string>
	{
		public bool RequiresNavigation { get; }
		/// <summary>
		/// A null value keeps the gallery's default text colour.
		/// </summary>
		public Color? TextColor { get; }

		public WebAuthenticatedAccountCommandViewModel(string value, string header, ICommand command, object headerImage, string previewValue, bool requiresNavigation, Color? textColor = null) : base(value, header, command, headerImage, previewValue)
		{
			RequiresNavigation = requiresNavigation;
			TextColor = textColor;
		}
	}
}
