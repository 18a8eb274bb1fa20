/*
 * Inserts one empty row into a grid beside a set of reference cells, and undoes it by deleting the
 * row at the same index. The column insert action works the same way on the vertical axis.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class InsertRowAction : GridEditAction
    {
        private readonly int _index;
        private readonly InsertRowColumnPosition _position;
        private readonly Int32Rect[] _selectedCellBounds;

        public InsertRowAction(InsertRowColumnPosition position, IEnumerable<CellViewModelBase> referenceCells, IEnumerable<EditableCellViewModel> selectedCells = null)
        {
            // For references at row 1 (span 2) and row 3 (span 1), After gives max(3, 4) = 4 and
            // Before gives min(1, 3) = 1.
            _index = position == InsertRowColumnPosition.After ? referenceCells.Max(c => c.Row + c.RowSpan) : referenceCells.Min(c => c.Row);
            _position = position;
            // Selected cells at or below the new row shift down one: with _index 4, Y=4 becomes 5
            // and Y=3 stays.
            _selectedCellBounds = selectedCells == null ? null : selectedCells.Select(c =>
            {
                int y = c.Bounds.Y;
                if (c.Bounds.Y >= _index)
                {
                    ++y;
                }
                return new Int32Rect(c.Bounds.X, y, c.Bounds.Width, c.Bounds.Height);
            }).ToArray();
        }

        protected override void OnExecute()
        {
            Target.RowDefinitions.Insert(_index, new RowDefinitionViewModel());
            Target.Cells.InsertRow(_index, _position.GetOpposite());

            if (_selectedCellBounds != null)
            {
                SelectionHelper.SelectCells(Target, c => _selectedCellBounds.Any(b => b.IntersectsWith(c.Bounds)) ? CellSelectionType.Intermediate : CellSelectionType.None);
            }
        }

        protected override void OnUndo()
        {
            // Undo assumes the inserted row is still at _index.
            new DeleteRowAction(_index).Execute(Target);
        }
    }
}
