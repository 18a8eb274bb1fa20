/*
 * Text editing view model for the write command that reports whether the document has any text and
 * raises that change whenever the current item's text changes, which the text editor tab uses to
 * select its result.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;

namespace SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels
{
    public class WriteCommandEditingViewModel : GrammarEditingViewModel
    {
        public bool HasText => !string.IsNullOrEmpty(this.SymbolTextBoxViewModel.Document.Text);

        public WriteCommandEditingViewModel(
            GridEditingContext editingContext, BrowserWindowViewModelBase parent,
            bool showSymbols, Locale locale)
            : base(editingContext, parent, showSymbols, locale)
        {
            this.AcceptsCtrlReturn = true;
        }

        protected override void CurrentItemTextChanged(bool isChangingSelectedItem)
        {
            this.NotifyOfPropertyChange(nameof(HasText));
        }

        /// <summary>
        /// The picture can change only when symbols are shown and the base also allows it.
        /// </summary>
        public override bool CanChangePicture => this.ShowSymbols && base.CanChangePicture;
    }
}
