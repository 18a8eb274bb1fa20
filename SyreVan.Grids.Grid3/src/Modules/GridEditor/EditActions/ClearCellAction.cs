/*
 * Turns a cell back into a single content-only cell with default content, as an undoable edit. The
 * constructor saves the content, visibility and spans. Execute resets them and shrinks the spans
 * to 1×1. It then asks the target's cell collection to add missing cells and remembers the cells
 * that were added. Undo removes those cells first and then restores the spans, the visibility and
 * the original content.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ClearCellAction : GridEditAction
    {
        private readonly EditableCellViewModel _cell;
        private readonly CellContentViewModel _content;
        private readonly CellVisibility _visibility;
        private readonly int _columnSpan;
        private readonly int _rowSpan;
        private CellViewModelBase[] _addedCells;

        public ClearCellAction(EditableCellViewModel cell)
        {
            _cell = cell;
            _content = cell.Content;
            _visibility = _cell.CellVisibility;
            _columnSpan = cell.ColumnSpan;
            _rowSpan = cell.RowSpan;
        }

        protected override void OnExecute()
        {
            // Caption editing is stopped before the content is replaced.
            _cell.IsEditingCaption = false;
            _cell.CellVisibility = CellVisibility.ContentOnly;
            _cell.ResetContent();
            _cell.ColumnSpan = 1;
            _cell.RowSpan = 1;
            // ToArray keeps the exact cells that were added here, so that undo can remove them
            // again.
            _addedCells = Target.Cells.AddMissingCells(false).ToArray();
        }

        protected override void OnUndo()
        {
            // The filler cells are removed before the original spans come back, so the widened
            // cell does not overlap them.
            foreach (var cell in _addedCells)
            {
                Target.Cells.Remove(cell, false);
            }

            _cell.RowSpan = _rowSpan;
            _cell.ColumnSpan = _columnSpan;
            _cell.CellVisibility = _visibility;
            _cell.Content = _content;
        }

        public override bool IsEffective
        {
            get
            {
                // A 1×1 cell with default content has no effect even when its visibility is not
                // ContentOnly.
                return !_content.IsDefault || _rowSpan > 1 || _columnSpan > 1;
            }
        }
    }
}
