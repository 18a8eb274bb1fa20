/*
 * Single result item for the text editor tab, wrapping the write-command editing view model with
 * null title and second argument.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels
{
    public class TextEditorResult : SearchResultViewModel<WriteCommandEditingViewModel>
    {
        public TextEditorResult(WriteCommandEditingViewModel textEditing)
            : base(null, null, textEditing)
        {
        }
    }
}
