/*
 * Applies add, move and remove operations to a CellViewModelCollection and, for each change,
 * pushes onto a stack a closure that reverses it. Undo pops and runs those closures newest first,
 * between BeginDeferredMoves and CommitDeferredMoves on the collection. When built with
 * displayOnly, MoveCell writes the Display* properties and leaves the real position alone, and the
 * flag is passed to every Add, Remove and RemoveOverlappingCells call. Changes made to the
 * collection without going through the tracker get no undo entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    /// <summary>
    /// A class that tracks cell movements in a collection and allows undo actions to be created.
    /// </summary>
    /// <remarks>
    /// A call can be made to <see cref="Undo" /> that will undo the tracked changes.
    /// </remarks>
    internal class CellMovementTracker
    {
        private readonly CellViewModelCollection _cells;
        /// <summary>
        /// Undo entries are kept in last-in, first-out order, so reversals run in the opposite
        /// order to the changes. Undo empties the stack, so a second Undo with no new changes does
        /// nothing.
        /// </summary>
        private readonly Stack<Action> _undoActions = new();
        /// <summary>
        /// Chooses between Display* and real position properties in MoveCell, and is forwarded to
        /// the collection on every add and remove.
        /// </summary>
        private readonly bool _displayOnly;

        public CellMovementTracker(CellViewModelCollection cells, bool displayOnly = false)
        {
            _cells = cells;
            _displayOnly = displayOnly;
        }

        public CellViewModelCollection Cells => _cells;

        public void BeginDeferredMoves() => _cells.BeginDeferredMoves();
        public void CommitDeferredMoves() => _cells.CommitDeferredMoves();

        /// <summary>
        /// Throws if the cell is already present. If Add displaces another cell, that cell's
        /// restore entry is pushed before the removal entry, so on undo the new cell is removed
        /// first and the displaced cell is re-added afterwards.
        /// </summary>
        public void AddCell(CellViewModelBase cell)
        {
            if (_cells.Contains(cell))
                throw new InvalidOperationException("Cell is already included in the collection.");

            var removedCell = _cells.Add(cell, _displayOnly);
            if (removedCell != null)
                _undoActions.Push(() => _cells.Add(removedCell, _displayOnly));

            _undoActions.Push(() => _cells.Remove(cell, _displayOnly));
        }

        public void MoveCell(CellViewModelBase cell, Int32Rect change)
        {
            // A change that leaves either span at zero or below removes the cell instead. For
            // example, ColumnSpan 2 with change.Width -2 gives 0, so the cell is removed through
            // RemoveCell, which throws if the cell is not in the collection.
            if (cell.ColumnSpan + change.Width <= 0 || cell.RowSpan + change.Height <= 0)
            {
                RemoveCell(cell);
                return;
            }

            // Display values are always computed from the real position plus the change. Two
            // display moves of +1 therefore both give Column + 1; they do not add up to +2.
            if (_displayOnly)
            {
                cell.DisplayColumn = cell.Column + change.X;
                cell.DisplayRow = cell.Row + change.Y;
                cell.DisplayColumnSpan = cell.ColumnSpan + change.Width;
                cell.DisplayRowSpan = cell.RowSpan + change.Height;
            }
            else
            {
                cell.Column += change.X;
                cell.Row += change.Y;
                cell.ColumnSpan += change.Width;
                cell.RowSpan += change.Height;
            }

            // Only a change in X or Y re-adds the cell to the collection. A resize alone changes
            // the spans but leaves the collection untouched.
            var removeOnUndo = false;

            if (change.X != 0 || change.Y != 0)
            {
                // Records whether the cell was absent before this Add, so undo removes it rather
                // than re-adding it at its old place.
                removeOnUndo = !_cells.Contains(cell); // remove it if it's not already there!
                var replaced = _cells.Add(cell, _displayOnly);
                if (replaced != null)
                    _undoActions.Push(() => _cells.Add(replaced, _displayOnly));
            }

            // Pushed after any displaced cell's entry, so on undo this runs first. It removes the
            // cell if it was newly added, reverts the position by clearing the display values or
            // subtracting the change, and re-adds the cell at its old position if it was already
            // present and moved.
            _undoActions.Push(() =>
            {
                if (removeOnUndo)
                    _cells.Remove(cell, _displayOnly);

                if (_displayOnly)
                {
                    cell.DisplayColumn = null;
                    cell.DisplayRow = null;
                    cell.DisplayColumnSpan = null;
                    cell.DisplayRowSpan = null;
                }
                else
                {
                    cell.Column -= change.X;
                    cell.Row -= change.Y;
                    cell.ColumnSpan -= change.Width;
                    cell.RowSpan -= change.Height;
                }

                if (!removeOnUndo && (change.X != 0 || change.Y != 0))
                    _cells.Add(cell, _displayOnly);
            });
        }

        /// <summary>
        /// Throws if the cell is absent. For an editable cell, the selection is cleared before
        /// removal. Its restore entry is pushed first, so on undo the cell is re-added before its
        /// selection is set back.
        /// </summary>
        public void RemoveCell(CellViewModelBase cell)
        {
            if (!_cells.Contains(cell))
                throw new InvalidOperationException("Cell is not present in the collection");

            if (cell is EditableCellViewModel editableCell)
            {
                var selected = editableCell.IsSelected;
                editableCell.IsSelected = CellSelectionType.None;
                _undoActions.Push(() => { editableCell.IsSelected = selected; });
            }

            _cells.Remove(cell, _displayOnly);
            _undoActions.Push(() => _cells.Add(cell, _displayOnly));
        }

        public void RemoveOverlappingCells()
        {
            // The collection reports the cells it replaced through the return value and the
            // removed cells through the out parameter. The Add entries for the replaced cells are
            // pushed last, so they run before the Remove entries for the removed cells.
            var replaced = _cells.RemoveOverlappingCells(out var removedCells, _displayOnly);
            foreach (var cell in removedCells)
                _undoActions.Push(() => _cells.Remove(cell, _displayOnly));

            foreach (var cell in replaced)
                _undoActions.Push(() => _cells.Add(cell, _displayOnly));
        }

        /// <summary>
        /// Every entry runs inside one deferred-move block, so the collection sees all the
        /// reversals as a single batch.
        /// </summary>
        public void Undo()
        {
            BeginDeferredMoves();
            while (_undoActions.Any()) _undoActions.Pop()();
            CommitDeferredMoves();
        }
    }
}
