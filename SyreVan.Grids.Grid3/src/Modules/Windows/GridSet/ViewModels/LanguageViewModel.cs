/*
 * Language picker listing the name of every loaded locale, starting on the current UI locale.
 * Every assignment to SelectedLanguage, even of the same value, raises the property notification
 * and then SelectedLanguageChanged. Locale looks the selection up in the loaded locales.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Language;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class LanguageViewModel : ViewModelBase, ILanguagesViewModel
    {
        public event EventHandler SelectedLanguageChanged;

        public ObservableCollection<string> LanguageList { get; private set; }

        public Locale Locale => GridApp.Locales[SelectedLanguage];

        public string SelectedLanguage
        {
            get { return _selectedLanguage; }
            set
            {
                _selectedLanguage = value;

                NotifyOfPropertyChange("SelectedLanguage");

                SelectedLanguageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public LanguageViewModel()
        {
            LanguageList = new ObservableCollection<string>(GridApp.Locales.Values.Select(l => l.Name));

            // Assigning through the property raises SelectedLanguageChanged during construction,
            // before any handler can be attached.
            SelectedLanguage = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(true).Name;
        }

        private string _selectedLanguage;
    }
}
