/*
 * Holds a browser tab's language choices and the selected one, and starts a fresh search on the
 * parent tab whenever the selection changes. It also exposes the same list and selection under the
 * ILanguagesViewModel names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public class LanguageBarViewModel : ViewModelBase, ILanguagesViewModel
{
    private readonly BrowserTabViewModelBase _parent;
    private string _language;

    public LanguageBarViewModel(BrowserTabViewModelBase parent, IEnumerable<string> languages, string language)
    {
        _parent = parent;
        _language = language;
        // The languages are copied into a new collection once, at construction.
        Languages = new ObservableCollection<string>(languages);
    }

    public ObservableCollection<string> Languages { get; }

    public string Language
    {
        get { return _language; }
        set
        {
            // Setting the current language again does nothing, so it starts no repeat search.
            if (_language != value)
            {
                _language = value;
                NotifyOfPropertyChange("Language");
                _parent.Search(true);
            }
        }
    }


    ObservableCollection<string> ILanguagesViewModel.LanguageList => Languages;

    string ILanguagesViewModel.SelectedLanguage
    {
        get => Language;
        set => Language = value;
    }
}
