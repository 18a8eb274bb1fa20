/*
 * Settings page listing the web browser's URL filters. Editing of the text list comes from
 * TextItemListViewModel over settings.UrlFilters. It adds a choice between blocking the listed
 * sites and allowing only them, shown as two named options and stored as the enum on the shared
 * WebBrowserSettings.
 */
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class WebBrowserUrlFiltersViewModel : TextItemListViewModel
    {
        #region Fields

        private readonly WebBrowserSettings _settings;

        private NameValueViewModel<WebBrowserUrlFilterType>[] _urlFilterTypes;

        #endregion

        #region Constructors

        /// <summary>
        /// The list selector ignores its argument and always returns settings.UrlFilters.
        /// </summary>
        public WebBrowserUrlFiltersViewModel(SettingsWindowViewModelBase parent, WebBrowserSettings settings)
            : base(
                parent, 
                l => settings.UrlFilters, 
                StringTranslator.T("Filtering", "User Settings"),
                StringTranslator.T("Add URL", "User Settings"),
                StringTranslator.T("Remove URL", "User Settings"),
                StringTranslator.T("www.example.com", "User Settings"))
        {
            _settings = settings;
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Built once on first read, so the same option objects come back every time. UrlFilterType
        /// can then return an instance that the bound list contains.
        /// </summary>
        public NameValueViewModel<WebBrowserUrlFilterType>[] UrlFilterTypes => _urlFilterTypes ?? 
            (_urlFilterTypes =
                new[]
                {
                    new NameValueViewModel<WebBrowserUrlFilterType>(
                        WebBrowserUrlFilterType.Block,
                        StringTranslator.T("Block these websites", "Settings")),
                    new NameValueViewModel<WebBrowserUrlFilterType>(
                        WebBrowserUrlFilterType.Allow,
                        StringTranslator.T("Allow only these websites", "Settings")),
                });

        public NameValueViewModel<WebBrowserUrlFilterType> UrlFilterType
        {
            // A stored value that matches neither option falls back to the first, Block.
            get { return UrlFilterTypes.FirstOrDefault(f => f.Value == _settings.UrlFilterType) ?? UrlFilterTypes.First(); }
            set
            {
                _settings.UrlFilterType = value.Value;
                NotifyOfPropertyChange(() => UrlFilterType);
            }
        }

        #endregion
    }
}
