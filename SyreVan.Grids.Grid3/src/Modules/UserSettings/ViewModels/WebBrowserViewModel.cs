/*
 * Top-level web browser settings tab. It edits the home page and the speak-links option directly
 * on WebBrowserSettings and navigates to sub-pages for favourites and URL filters. The favourites
 * page is created on first navigation, registered for disposal and reused, so its edits persist
 * across visits and its OnSave runs when this tab saves. A new URL-filters page is built each time
 * its command runs.
 */
using SyreVan.Grids.Grid3.Framework.Logging;
using SyreVan.Grids.Grid3.Modules.UserSettings.Messages.AccessMethods;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.ScannerSelection.Messages;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.ViewModels;
using SyreVan.Grids.Grid3.MVP;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.ComponentModel;
using SyreVan.Translation;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class WebBrowserViewModel : BrowserTabViewModelBase
    {
        #region Fields

        private readonly SettingsWindowViewModelBase _parent;

        private readonly WebBrowserSettings _settings;

        private WebBrowserFavouritesViewModel _webBrowserFavourites;

        private ICommand _configureFavouritesCommand;
        private ICommand _configureUrlFiltersCommand;

        #endregion

        #region Constructors

        public WebBrowserViewModel(SettingsWindowViewModelBase parent, WebBrowserSettings settings) : base(parent)
        {
            _parent = parent;
            _settings = settings;
        }

        #endregion

        #region Methods

        public override void OnSave()
        {
            // Null-conditional because the favourites page exists only once it has been opened.
            // Its save removes empty favourites before the base save runs.
            _webBrowserFavourites?.OnSave();
            
            base.OnSave();
        }
        #endregion

        #region Bindings

        public override string ImagePath { get; protected set; } = "webIcon";
        public override string Name => StringTranslator.T("Web", "Grid Set Settings");
        public override bool IsUserSettingsTab { get; } = true;
        public override bool IsSettingsTab { get; } = true;
        public string ConfigureFavouritesLabel => StringTranslator.T("Favourites", "User Settings");
        /// <summary>
        /// Unlike the label properties, this and ConfigureUrlFiltersDescription are public fields,
        /// translated once at construction rather than on each read.
        /// </summary>
        public string ConfigureFavouritesDescription = StringTranslator.T("Manage web browser favourites", "User Settings");
        public string ConfigureUrlFiltersLabel => StringTranslator.T("Filtering", "User Settings");
        public string ConfigureUrlFiltersDescription = StringTranslator.T("Set rules for blocked or allowed websites", "User Settings");
        public string HomePageLabel => StringTranslator.T("Home page", "User Settings");
        public string SpeakLinksLabel => StringTranslator.T("Speak links when highlighted", "User Settings");

        public string HomePage
        {
            get => _settings.HomePage;
            set
            {
                _settings.HomePage = value;
                NotifyOfPropertyChange(() => HomePage);
            }
        }

        public bool SpeakLinks
        {
            get => _settings.SpeakLinks;
            set
            {
                _settings.SpeakLinks = value;
                NotifyOfPropertyChange(() => SpeakLinks);
            }
        }

        /// <summary>
        /// Creates the favourites page lazily, using this tab's settings and parent window.
        /// AddDisposable ties its lifetime to this tab.
        /// </summary>
        private WebBrowserFavouritesViewModel WebBrowserFavouritesViewModel => 
            _webBrowserFavourites ?? (_webBrowserFavourites = AddDisposable(new WebBrowserFavouritesViewModel(_settings,_parent)));

        public ICommand ConfigureFavouritesCommand 
        { 
            get
            {
                // Cached, so bindings get the same command instance on every read.
                return _configureFavouritesCommand ?? (_configureFavouritesCommand = new RelayCommand(ConfigureFavourites));
            }
        }
        public void ConfigureFavourites()
        {
            GoToPage(WebBrowserFavouritesViewModel);
        }

        public ICommand ConfigureUrlFiltersCommand
        {
            get
            {
                return _configureUrlFiltersCommand ?? (_configureUrlFiltersCommand = new RelayCommand(() =>
                {
                    // A fresh filters page on each navigation. It writes straight into the shared
                    // WebBrowserSettings, and this tab's OnSave does not call it.
                    GoToPage(new WebBrowserUrlFiltersViewModel(_parent, _settings));
                }));
            }
        }
        #endregion
    }
}
