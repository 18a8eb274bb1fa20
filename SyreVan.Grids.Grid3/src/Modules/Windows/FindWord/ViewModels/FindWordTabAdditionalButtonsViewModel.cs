/*
 * Supplies the right-aligned extra buttons of the Find Word tab, including a menu entry whose
 * header switches between hiding and revealing the selection.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels
{
    internal class FindWordTabAdditionalButtonsViewModel : AdditionalButtonsViewModel
    {
        private MenuItemViewModel _hideRevealMenuItem;
        private bool _selectedIsVisible;

        public FindWordTabAdditionalButtonsViewModel()
                : base(HorizontalAlignment.Right)
        {

        }

        public bool SelectedIsVisible
        {
            get => _selectedIsVisible; 
            set
            {
                _selectedIsVisible = value;
                // True gives "Hide selected" and false gives "Reveal selected"; until
                // AddHideRevealButton has run, only the flag is stored.
                var header = _selectedIsVisible ?
                   StringTranslator.T("Hide selected", "Find Word Window", null, null) : 
                   StringTranslator.T("Reveal selected", "Find Word Window", null, null);
                if (_hideRevealMenuItem != null)
                    _hideRevealMenuItem.Header = header;
                NotifyOfPropertyChange(nameof(SelectedIsVisible));
            }
        }

        internal void AddHideRevealButton(ICommand hideRevealCommand)
        {
            // The entry always starts as "Hide selected", whatever SelectedIsVisible holds, until
            // the setter next runs.
            _hideRevealMenuItem = Add(StringTranslator.T("Hide selected", "Find Word Window", null, null), hideRevealCommand);
        }
    }
}
