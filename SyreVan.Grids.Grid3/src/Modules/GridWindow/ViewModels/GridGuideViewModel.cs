/*
 * Drives a side panel that shows a web guide page in an embedded browser, which is created through
 * the injected factory the first time the panel is toggled. The target URL starts as the home URL
 * plus the first two characters of the locale name, and SetGridGuideSlug replaces it with a
 * grid-set page. If the panel is hidden when the URL changes, the change is remembered and
 * navigated to on the next toggle. Browser events set IsLoading and IsComputerOffline, while
 * DestroyBrowser unhooks, disposes and clears the browser so the next toggle builds a fresh one.
 */
using System;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
	public class GridGuideViewModel : ViewModelBase
	{
		private const string _homeUrl = "https://guide.example/";
		private readonly string _homeUrlWithLocale;
		private string _fullUrl;
		/// <summary>
		/// Cleared when a browser is created, because CreateBrowser already navigates to the
		/// current _fullUrl.
		/// </summary>
		private bool _gridGuideSlugChanged = false; //This is used to ensure the web browser has not been created yet whenever the slug needs an update, so it will not keep unnecessarily navigating.

		/// <summary>
		/// One-shot flag set by OnLoadError so that the next Navigated event does not clear the
		/// offline state it just set.
		/// </summary>
		private bool _ignoreOnNavigatedOnce = false;

		private readonly Func<IWebBrowserControl> _createBrowser;

		private double _gridGuidePanelWidth;
		public double GridGuidePanelWidth
		{
			get => _gridGuidePanelWidth;
			set
			{
				_gridGuidePanelWidth = value;
				NotifyOfPropertyChange(nameof(GridGuidePanelWidth));
			}
		}

		public double GridGuideMinimumPanelWidth { get; } = 350;

		private bool _isComputerOffline;

		public bool IsComputerOffline
		{
			get => _isComputerOffline;
			set
			{
				_isComputerOffline = value;
				NotifyOfPropertyChange(nameof(IsComputerOffline));
			}
		}

		public static string GridGuideName { get; } = "Grid Guide";

		public ISymbol HomeSymbol { get; } = new LibrarySymbol("[GRID3X]home.wmf");
		public ISymbol CloseSymbol { get; } = new LibrarySymbol("[GRID3X]cross.wmf");
		public ISymbol RefreshSymbol { get; } = new LibrarySymbol("[GRID3X]refresh.wmf");
		public ISymbol BackSymbol { get; }

		//Offline reference:
		public string OfflineText { get; } = "Oh no!\r\n" +
											 "It appears that you're offline... please check the internet settings on your device.";
		IWebBrowserControl _browser;
		public IWebBrowserControl Browser
		{
			get => _browser;
			set
			{
				_browser = value;
				NotifyOfPropertyChange(nameof(Browser));
			}
		}

		private bool _isVisible;
		/// <summary>
		/// Declared with new, so it hides the base member, and a change is raised only when the
		/// value actually differs.
		/// </summary>
		public new bool IsVisible
		{
			get => _isVisible;
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					NotifyOfPropertyChange(nameof(IsVisible));
				}
			}
		}

		private bool _isLoading;
		public bool IsLoading
		{
			get => _isLoading;
			set
			{
				_isLoading = value;
				NotifyOfPropertyChange(nameof(IsLoading));
			}
		}

		[DependsOn(nameof(IsLoading))]
		public double SymbolOpacity => IsLoading ? 0.2 : 1;
		public PlatformFlowDirection FlowDirection { get; }
		public RelayCommand HomeCommand { get; }
		public RelayCommand BackCommand { get; }
		public RelayCommand CloseCommand { get; }
		public RelayCommand ToggleGridGuideVisibilityCommand { get; }
		public RelayCommand RefreshCommand { get; }

		public Color BackgroundColor { get; }
		public Color GridAreaBackgroundColor { get; }
		public Color HomeBackgroundColor { get; }
		public Color BackBackgroundColor { get; }
		public Color RefreshBackgroundColor { get; }
		public Color CloseBackgroundColor { get; }
		public Color ComputerOfflineBackgroundColor { get; }

		//Uses the current locale and the absolute path of the grid to navigate directly to the page on the new grid guide.
		public GridGuideViewModel(string localeName, Func<IWebBrowserControl> createBrowser)
		{
			_createBrowser = createBrowser;

			BackgroundColor = Color.FromArgb(255, 242, 242, 242);
			GridAreaBackgroundColor = Color.FromArgb(255, 222, 222, 222);

			HomeBackgroundColor = Color.FromArgb(255, 48, 150, 100);
			BackBackgroundColor = Color.FromArgb(255, 0, 150, 214);
			RefreshBackgroundColor = Color.FromArgb(255, 239, 126, 45);
			CloseBackgroundColor = Color.FromArgb(255, 255, 51, 51);
			ComputerOfflineBackgroundColor = Color.FromArgb(255, 251, 251, 251);

			FlowDirection = ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetFlowDirection(localeName);

			// For right-to-left locales the back button shows the forward-pointing symbol, so it
			// points the way back reads.
			BackSymbol = FlowDirection == PlatformFlowDirection.RightToLeft
				? new LibrarySymbol("[GRID3X]jump_forward.wmf")
				: new LibrarySymbol("[GRID3X]jump_back.wmf");

			_homeUrlWithLocale = _homeUrl + localeName.Substring(0, 2);
			_fullUrl = _homeUrlWithLocale;

			HomeCommand = new RelayCommand(NavigateHome);
			RefreshCommand = new RelayCommand(Refresh);
			// Back does nothing until the browser has been created.
			BackCommand = new RelayCommand(() => Browser?.GoBack());
			CloseCommand = new RelayCommand(() => IsVisible = false);
			ToggleGridGuideVisibilityCommand = new RelayCommand(ToggleBrowserVisibility);
		}

		void Refresh()
		{
			IsLoading = true;
			// IsLoading is cleared again by OnNavigated or OnLoadError when the browser reports
			// back.
			Browser?.ReloadWithBypass();
		}

		void NavigateHome()
		{
			//The navigation to the guide was slow, so the refresh command has been put onto its own button.
			Browser?.Navigate(_fullUrl);
		}

		void OnLoadError(object sender, EventArgs e)
		{
			// Shows the offline message and stops the loading state, then arms the flag that skips
			// the Navigated event that follows.
			IsComputerOffline = true;
			IsLoading = false;
			_ignoreOnNavigatedOnce = true;
		}

		void OnNavigated(object sender, EventArgs e)
		{
			//This is a hack that fixes an issue where the "OnLoadError" event is raised, but then quickly after raises the navigated event. I don't know why it's like this...
			if (_ignoreOnNavigatedOnce)
			{
				_ignoreOnNavigatedOnce = false;
				return;
			}

			IsLoading = false;
			IsComputerOffline = false;

		}

		void ToggleBrowserVisibility()
		{
			// A new browser navigates to _fullUrl itself, so the pending-slug flag is cleared to
			// avoid a second navigation.
			if (Browser == null)
			{
				_gridGuideSlugChanged = false;
				CreateBrowser();
			}

			if (_gridGuideSlugChanged)
				NavigateHome();

			// Hiding keeps the browser alive, so showing it again resumes on the same page without
			// reloading.
			IsVisible = !IsVisible;
		}

		void CreateBrowser()
		{
			Browser = _createBrowser();
			IsLoading = true;
			// The handlers are attached before Navigate so that the events from the first
			// navigation are caught.
			Browser.Navigated += OnNavigated;
			Browser.MainFrameNavigationError += OnLoadError;
			Browser.Navigate(_fullUrl);
		}

		public void SetGridGuideSlug(string gridGuideSlug)
		{
			// An empty or null slug disables the toggle and hides the panel, but leaves _fullUrl
			// and the browser as they are.
			if (string.IsNullOrEmpty(gridGuideSlug))
			{
				ToggleGridGuideVisibilityCommand.IsEnabled = false;
				IsVisible = false;
				return;
			}

			var uriBuilder = new UriBuilder(_homeUrlWithLocale);
			uriBuilder.Path = uriBuilder.Path + "/grid-sets" + gridGuideSlug;

			ToggleGridGuideVisibilityCommand.IsEnabled = true;
			// An unchanged URL causes no navigation, but the toggle is still re-enabled above.
			if (_fullUrl == uriBuilder.Uri.AbsoluteUri) return;

			_fullUrl = uriBuilder.Uri.AbsoluteUri;
			// A visible panel navigates at once, while a hidden one defers the navigation to the
			// next toggle.
			if (IsVisible)
				NavigateHome();
			else
				_gridGuideSlugChanged = true;
		}

		protected override void OnDispose()
		{
			DestroyBrowser();
		}

		public void DestroyBrowser()
		{
			// Does nothing when no browser exists, so calling it again after disposal has no
			// effect.
			if (Browser == null) return;
			Browser.Navigated -= OnNavigated;
			Browser.MainFrameNavigationError -= OnLoadError;
			Browser.Dispose();
			IsVisible = false;
			IsLoading = false;
			// Clearing Browser makes the next ToggleBrowserVisibility create a new browser through
			// the factory.
			Browser = null;
		}
	}
}
