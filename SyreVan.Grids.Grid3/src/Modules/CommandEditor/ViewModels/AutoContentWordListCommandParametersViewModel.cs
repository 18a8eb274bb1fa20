/*
 * Offers a single Edit button for a word-list auto content command and summarises it as the item
 * count of the grid's word list. Editing looks up the word-list content of the origin selected
 * cell, widens the selection, and awaits the word list editor window before refreshing the
 * summary.
 */
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AutoContentWordListCommandParametersViewModel : CommandParametersViewModel
    {
        [ExposedForTesting(Description = "Legacy: not sure this is still needed.")]
        internal ButtonCommandParameterEditorViewModel EditButton { get; }



        /// <summary>
        /// Counts the items on the grid's shared word list, for example a list of 12 words gives
        /// "12 items".
        /// </summary>
        public override string Summary => string.Format(
            StringTranslator.T("{0} items", "Grid Editor"),
            Command.EditingContext.GridEditor.Grid.Model.Grid.WordList.Items.Count()
        );



        public AutoContentWordListCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            AddItem(EditButton = new ButtonCommandParameterEditorViewModel(
                Edit, 
                StringTranslator.T("Edit", "Auto Content"), 
                ButtonCommandParameterEditorViewModel.ButtonIcons.Edit)
            );
        }




        private async void Edit()
        {
            var gridEditor = Command.EditingContext.GridEditor;

            // If the origin cell is not auto content, or its content is not a WordListCellContent,
            // the casts yield null and the editor is opened with a null model.
            var cell = SelectionHelper.GetSelectedCell(gridEditor.SelectedCells, CellSelectionType.Origin);
            var wordsList
                = (cell.Content.CaptionAndImageContent as CellAutoContentCaptionAndImageContentViewModel)?
                  .Content as WordListCellContent;

            SelectionHelper.ExtendAutoContentSelection(gridEditor);


            await WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(
                gridEditor.Grid.Model.Grid.WordList, gridEditor.Parent, gridEditor.EditingContext,
                wordsList?.Model
            );

            // The editor may have changed the word list, so the count-based summary is raised
            // again once the window has closed.
            NotifyOfPropertyChange(() => Summary);
        }
    }
}
