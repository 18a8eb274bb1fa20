/*
 * Deletes one or more grid columns as a single undoable action. Moves go through a
 * CellMovementTracker in deferred mode and are committed once at the end. Undo reinserts the saved
 * column definitions, restores the count, and lets the tracker revert the cell changes.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class DeleteColumnAction : GridEditAction
    {
        public int[] Columns { get; }

        private readonly ColumnDefinitionViewModel[] _columnDefinitions;
        private CellMovementTracker _tracker;

        public DeleteColumnAction(IEnumerable<int> indicesToRemove)
        {
            // Duplicates are dropped and indices sorted highest first, so removing one column
            // never shifts an index still waiting to be removed; {1, 3, 3} becomes [3, 1].
            Columns = indicesToRemove.Distinct().OrderByDescending(i => i).ToArray();
            _columnDefinitions = new ColumnDefinitionViewModel[Columns.Length];
        }

        public DeleteColumnAction(int indexToRemove)
            : this(new[] { indexToRemove })
        {
        }

        protected override void OnExecute()
        {
            _tracker = new CellMovementTracker(Target.Cells, false);
            _tracker.BeginDeferredMoves();

            for (int i = 0; i < Columns.Length; i++)
            {
                int column = Columns[i];
                
                // Cells lying wholly in this column go first; they also match the spanning test
                // below and would otherwise be shrunk to zero width.
                foreach (var cell in _tracker.Cells.Where(c => c.Column == column && c.LastColumn == column).ToList())
                    _tracker.RemoveCell(cell);

                // Cells spanning the column lose one unit of width but keep their start.
                foreach (var cell in _tracker.Cells.Where(c => c.Column <= column && c.LastColumn >= column).ToList())
                    _tracker.MoveCell(cell, new Int32Rect(0, 0, -1, 0));

                // Cells to the right slide one column left.
                foreach (var cell in _tracker.Cells.Where(c => c.Column > column).ToList())
                    _tracker.MoveCell(cell, new Int32Rect(-1, 0, 0, 0));

                Target.Cells.ColumnCount--;
                // The removed definition is kept at slot i so undo can put it back.
                Target.ColumnDefinitions.Remove(_columnDefinitions[i] = Target.ColumnDefinitions[column]);

                _tracker.RemoveOverlappingCells();
            }

            _tracker.CommitDeferredMoves();
            Target.AutoContentPaginators.InvalidateGridAutoContentCells();

            SelectionHelper.SelectAllCells(Target, CellSelectionType.None);
        }

        protected override void OnUndo()
        {
            // Reverse order reinserts lowest index first; for [3, 1], column 1 goes back before
            // column 3, so both land at their old positions.
            for (int i = Columns.Length - 1; i >= 0; i--)
            {
                int column = Columns[i];
                Target.ColumnDefinitions.Insert(column, _columnDefinitions[i]);
                Target.Cells.ColumnCount++;
            }

            // Runs after the definitions and count are restored, so the tracker reverts cells into
            // a grid of the original width.
            _tracker.Undo();

            Target.AutoContentPaginators.InvalidateGridAutoContentCells();
        }
    }
}
