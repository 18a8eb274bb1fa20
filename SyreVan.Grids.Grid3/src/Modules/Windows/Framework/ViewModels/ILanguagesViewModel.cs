/*
 * Two contracts: an observable language list with a settable selection, and a settable new name
 * for a rename.
 */
using System.Collections.ObjectModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public interface ILanguagesViewModel
    {
        ObservableCollection<string> LanguageList { get; }
        string SelectedLanguage { get; set; }
    }

    public interface IRenameResult
    {
        string NewName { get; set; }
    }
}
