/*
 * Gives the desktop program a concrete word list editor tab: its constructor hands the word list,
 * editing context, parent window, selected item and add-new flag straight to
 * WordListEditorTabViewModelBase and adds no behaviour of its own.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels
{
    /// <summary>The word list editor of the desktop program.</summary>
    public class WordListEditorTabViewModel : WordListEditorTabViewModelBase
    {
        public WordListEditorTabViewModel(SyreVan.Grids.Storage.Grid3.Grids.WordList wordList, GridEditingContext editingContext, SingleTabBrowserWindowViewModel parent, WordListItem selection, bool addNew = false)
            : base(wordList, editingContext, parent, selection, addNew)
        {
        }
    }
}
