/*
 * Browser tab for naming a style, used both to rename an existing style and to create a new one,
 * and the static factory wraps it in a single-tab window.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Translation;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.Windows.Style.ViewModels
{
    public class RenameStyleTabViewModel : RenameBrowserTabViewModelBase
    {
        private readonly bool _isRename;

        /// <summary>
        /// The tab title follows the mode fixed at construction, so one class serves both the
        /// rename window and the new-style window.
        /// </summary>
        public override string Name => this._isRename ? StringTranslator.T("Rename Style", "Grid Editor Buttons") : StringTranslator.T("New Style", "Grid Editor Buttons");

        /// <summary>
        /// The base receives the built-in style display names and the display names of the styles
        /// already in the editor's collection as two separate lists, followed by the rename flag
        /// and its inverse.
        /// </summary>
        public RenameStyleTabViewModel(
            BrowserWindowViewModelBase window, RenameStyleResult result,
            GridEditorViewModelBase gridEditorViewModel, bool isRename)
            : base(window, result, StringTranslator.T("style", "Grid Editor Buttons"),
                GridSetStyleCollection.GetAllBuiltInStyleKeys().Select(GridSetStyleCollection.GetBuiltInStyleDisplayName),
                gridEditorViewModel.GridSetStyleCollection.Select(s => s.DisplayName),
                isRename, isRename == false)
        {
            _isRename = isRename;
        }

        public static SingleTabBrowserWindowViewModel CreateBrowserWindowViewModel(RenameStyleResult result, GridEditorViewModelBase gridEditorViewModel, bool isRename)
        {
            return new SingleTabBrowserWindowViewModel(w => new RenameStyleTabViewModel(w, result, gridEditorViewModel, isRename), "\\Resources\\WindowIcons\\edit.png", new(570, 400));
        }
    }
}
