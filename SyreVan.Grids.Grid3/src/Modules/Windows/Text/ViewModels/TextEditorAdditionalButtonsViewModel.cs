/*
 * Extra-buttons view model for the text editor tab, created only when the editing view model shows
 * the grammar button.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels
{
    public class TextEditorAdditionalButtonsViewModel : AdditionalButtonsViewModelBase<TextEditorTabViewModel>
    {
        public TextEditorAdditionalButtonsViewModel(TextEditorTabViewModel owner) : base(owner)
        {
        }
    }
}
