/*
 * Browser tab base for web sign-in flows. After each navigation the URL is tested by overridable
 * checks. A failure URL reports failure at once. A success URL turns the URL into an access token
 * on a background task, then reports the result on the UI thread.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
	public abstract class WebAuthenticationViewModel : WebBrowserTabViewModel
	{
		protected UserViewModel User { get; }
		protected WebAuthenticationViewModel(BrowserWindowViewModelBase window, string name, Uri initialUrl, UserViewModel user = null) : base(window, name, initialUrl)
		{
			User = user;
		}

		protected virtual bool IsFailureUrl(Uri url) => false;
		/// <summary>
		/// By default any URL that is not a failure counts as success, so a subclass that does not
		/// override this runs the token step after every navigation.
		/// </summary>
		protected virtual bool IsSuccessUrl(Uri url) => true;
		protected abstract Task<bool> SetAccessTokenFromSuccessUrl(Uri url);
		protected abstract void OnAuthenticated(bool success);

		public override void OnNavigated(Uri url)
		{
			base.OnNavigated(url);

			if (IsFailureUrl(url))
				OnAuthenticated(false);
			else if (IsSuccessUrl(url))
				_ = Task.Run(async () =>
				{
					IsNavigating = true;

					bool success;
					try
					{
						success = await SetAccessTokenFromSuccessUrl(url);
					}
					catch (Exception)
					{
						// Any exception from the token step is treated as a failed sign-in.
						success = false;
					}

					if (success)
						ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => OnAuthenticated(true));
					else
					{
						IsNavigating = false;
						ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => OnAuthenticated(false));
					}
				});
		}
	}
}
