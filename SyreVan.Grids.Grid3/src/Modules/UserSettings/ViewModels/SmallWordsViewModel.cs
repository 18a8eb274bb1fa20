/*
 * Settings list for each language's small words, reusing TextItemListViewModel with a translated
 * title passed through GetOperatingSystemCase, add and remove button texts and a Word watermark.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class SmallWordsViewModel : TextItemListViewModel
{
    #region Constructors

    public SmallWordsViewModel(SettingsWindowViewModelBase parent) : base(parent,
        l => l.SmallWords,
        StringTranslator.T("Small words", "Grid Set Settings").GetOperatingSystemCase(),
        StringTranslator.T("Add Word", "Grid Set Settings"),
        StringTranslator.T("Remove Word", "Grid Set Settings"),
        StringTranslator.T("Word", "Grid Set Settings"))
    {
    }

    #endregion Constructors
}
