/*
 * Deletes one or more grid rows as a single undoable action. Moves go through a deferred
 * CellMovementTracker that is committed at the end. Undo reinserts the saved row definitions,
 * restores the row count, and reverts the tracked cell changes.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class DeleteRowAction : GridEditAction
    {
        public int[] Rows { get; }

        private readonly RowDefinitionViewModel[] _rowDefinitions;
        private CellMovementTracker _tracker;

        public DeleteRowAction(IEnumerable<int> indicesToRemove)
        {
            // Distinct and sorted highest first, so deleting a lower row never invalidates a
            // pending index; {0, 2, 0} becomes [2, 0].
            Rows = indicesToRemove.Distinct().OrderByDescending(i => i).ToArray();
            _rowDefinitions = new RowDefinitionViewModel[Rows.Length];
        }

        public DeleteRowAction(int indexToRemove)
            : this(new[] { indexToRemove })
        {
        }

        protected override void OnExecute()
        {
            _tracker = new CellMovementTracker(Target.Cells, false);
            _tracker.BeginDeferredMoves();

            for (var i = 0; i < Rows.Length; i++)
            {
                int row = Rows[i];
                // Cells held wholly in this row are removed first, or the spanning test below
                // would shrink them to zero height.
                foreach (var cell in _tracker.Cells.Where(c => c.Row == row && c.LastRow == row).ToList())
                    _tracker.RemoveCell(cell);

                // Cells spanning the row lose one unit of height.
                foreach (var cell in _tracker.Cells.Where(c => c.Row <= row && c.LastRow >= row).ToList())
                    _tracker.MoveCell(cell, new Int32Rect(0, 0, 0, -1));

                // Cells below shift up one row.
                foreach (var cell in _tracker.Cells.Where(c => c.Row > row).ToList())
                    _tracker.MoveCell(cell, new Int32Rect(0, -1, 0, 0));

                Target.Cells.RowCount--;
                // The removed definition is saved at slot i for undo.
                Target.RowDefinitions.Remove(_rowDefinitions[i] = Target.RowDefinitions[row]);

                _tracker.RemoveOverlappingCells();

            }

            _tracker.CommitDeferredMoves();
            Target.AutoContentPaginators.InvalidateGridAutoContentCells();

            SelectionHelper.SelectAllCells(Target, CellSelectionType.None);
        }

        protected override void OnUndo()
        {
            // Reverse order reinserts lowest index first, so [2, 0] restores row 0 and then row 2
            // at their original positions.
            for (int i = Rows.Length - 1; i >= 0; i--)
            {
                int row = Rows[i];
                Target.RowDefinitions.Insert(row, _rowDefinitions[i]);
                Target.Cells.RowCount++;
            }

            // The tracker reverts the cells only after the row count is back to its original
            // value.
            _tracker.Undo();

            Target.AutoContentPaginators.InvalidateGridAutoContentCells();
        }
    }
}
