/*
 * Inserts one empty column into a grid next to a set of reference cells, and undoes it by deleting
 * the column at the same index. The index and the shifted bounds of any selected cells are both
 * fixed in the constructor, so OnExecute can reselect those cells once existing cells have moved
 * over. InsertRowColumnPositionHelper turns left or right into Before or After for the flow
 * direction, and flips a position.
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
    public class InsertColumnAction : GridEditAction
    {
        private readonly int _index;
        private readonly InsertRowColumnPosition _position;
        private readonly Int32Rect[] _selectedCellBounds;

        public InsertColumnAction(InsertRowColumnPosition position, IEnumerable<CellViewModelBase> referenceCells, IEnumerable<EditableCellViewModel> selectedCells = null)
        {
            // After uses the rightmost edge of the references and Before uses their leftmost
            // column. For references at column 2 (span 1) and column 4 (span 2), After gives
            // max(3, 6) = 6 and Before gives min(2, 4) = 2. An empty referenceCells makes Max or
            // Min throw.
            _index = position == InsertRowColumnPosition.After ? referenceCells.Max(c => c.Column + c.ColumnSpan) : referenceCells.Min(c => c.Column);
            _position = position;
            // This must follow the _index assignment, because ToArray runs the projection here.
            // Each selected cell at or past the new column shifts right by one: with _index 2, X=2
            // becomes 3 and X=1 stays. Width and height are kept.
            _selectedCellBounds = selectedCells == null ? null : selectedCells.Select(c =>
            {
                int x = c.Bounds.X;
                if (c.Bounds.X >= _index)
                {
                    ++x;
                }
                return new Int32Rect(x, c.Bounds.Y, c.Bounds.Width, c.Bounds.Height);
            }).ToArray();
        }

        protected override void OnExecute()
        {
            Target.ColumnDefinitions.Insert(_index, new ColumnDefinitionViewModel());
            // The cells collection is given the opposite of the requested position.
            Target.Cells.InsertColumn(_index, _position.GetOpposite());

            if (_selectedCellBounds != null)
            {
                // Each cell whose bounds intersect a precomputed rectangle is marked Intermediate,
                // and every other cell is set to None.
                SelectionHelper.SelectCells(Target, c => _selectedCellBounds.Any(b => b.IntersectsWith(c.Bounds)) ? CellSelectionType.Intermediate : CellSelectionType.None);
            }
        }

        protected override void OnUndo()
        {
            // Undo only holds if the column still sits at _index when it runs.
            new DeleteColumnAction(_index).Execute(Target);
        }
    }

    public static class InsertRowColumnPositionHelper
    {
        /// <summary>
        /// Left-to-right flow maps left to Before. Any other direction maps it to After.
        /// </summary>
        public static InsertRowColumnPosition GetLeft(PlatformFlowDirection flowDirection)
        {
            return flowDirection == PlatformFlowDirection.LeftToRight
                ? InsertRowColumnPosition.Before
                : InsertRowColumnPosition.After;
        }

        public static InsertRowColumnPosition GetRight(PlatformFlowDirection flowDirection)
        {
            return flowDirection == PlatformFlowDirection.LeftToRight
                ? InsertRowColumnPosition.After
                : InsertRowColumnPosition.Before;
        }

        /// <summary>
        /// Any value other than After maps to After.
        /// </summary>
        public static InsertRowColumnPosition GetOpposite(this InsertRowColumnPosition insertColumnPosition)
        {
            return insertColumnPosition == InsertRowColumnPosition.After
                ? InsertRowColumnPosition.Before
                : InsertRowColumnPosition.After;
        }
    }
}
