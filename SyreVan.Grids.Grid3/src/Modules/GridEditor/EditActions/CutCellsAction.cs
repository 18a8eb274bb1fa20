/*
 * Cuts cells by copying their models to the clipboard through the global clipboard service, then
 * resetting each cell's content. Undo puts back the content objects captured when the action was
 * built.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Services;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CutCellsAction : GridEditAction
    {
        private readonly IList<CellViewModelBase> _selectedCells;
        private readonly IList<CellContentViewModel> _originalCellContents;

        public CutCellsAction(IEnumerable<CellViewModelBase> selectedCells)
        {
            // ToList snapshots the selection, so later changes to the caller's sequence cannot
            // change which cells are cut or restored.
            _selectedCells = selectedCells.ToList();
            // Captured at construction and index-aligned with _selectedCells, so undo restores the
            // content as it was when the action was created.
            _originalCellContents = _selectedCells.Select(x => x.Content).ToList();
        }

        protected override void OnExecute()
        {
            var clipboard = ServiceContainer.GlobalInstance.GetService<IClipboardServiceEx>();
            // The copy is taken before any cell is reset.
            clipboard.SetClipboard(clipboard.Copy(_selectedCells.Select(x => x.Model)));

            foreach (var cell in _selectedCells)
            {
                cell.ResetContent();
            }
        }

        protected override void OnUndo()
        {
            // Undo restores only cell content; the clipboard keeps the cut data.
            for (int i = 0; i < _selectedCells.Count; i++)
            {
                _selectedCells[i].Content = _originalCellContents[i];
            }
        }
    }
}
