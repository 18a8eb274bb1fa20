/*
 * Tab base for the user's own shared online grid sets, which searches again each time the tab is
 * shown. Before searching, it turns away remote-editing users and users without a connected
 * account. For them it stores a translated message that replaces the empty-results text and makes
 * IsValidUserForOnlineGrids false. When both checks pass, it clears the message and runs the base
 * search.
 */
using System.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class UserOnlineGridSetsTabViewModelBase : OnlineGridSetsTabViewModelBase
	{
		protected string _invalidUserText;

		public override bool IsOKVisible => false;

		protected override string NoSearchResultsText => StringTranslator.T("You have not yet shared any grid sets.", "Grid Player Window");

		public bool IsValidUserForOnlineGrids => string.IsNullOrEmpty(_invalidUserText);

		public sealed override string NoResultsText => _invalidUserText ?? base.NoResultsText;

		protected UserOnlineGridSetsTabViewModelBase(BrowserWindowViewModelBase window) : base(window, null)
		{
		}

		public override void OnNavigated()
		{
			Search(true);
			base.OnNavigated();
		}

		protected override void DoSearch(CancellationToken cancellationToken)
		{
			if (GridApp.User.IsRemoteUser)
			{
				_invalidUserText = StringTranslator.T("This feature is unavailable when remote editing.", "Shared Grid Sets Window");
				NoSearchResults = true;
				return;
			}

			if (!GridApp.User.IsConnectedToSyreVanAccount)
			{
				_invalidUserText = StringTranslator.T("Sign in to a Lorladex account in Settings to use this feature.", "Shared Grid Sets Window");
				NoSearchResults = true;
				return;
			}

			_invalidUserText = null;
			base.DoSearch(cancellationToken);
		}
	}
}
