using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    /// <summary>
    /// Provides a function that moves a collection of cells into available locations in a grid, removing conflicting cells that cannot be moved.
    /// </summary>
    internal class CellMovementManager
    {
        private readonly Int32Rect _change;

        /// <summary>
        /// Invoked when cells are removed by the edit action.
        /// </summary>
        public event EventHandler<IEnumerable<CellViewModelBase>> AfterCellsRemoved;

        /// <summary>
        /// Gets a <see cref="CellMovementTracker"/> that provides undo support for any moves, additions or removals made by the method.
        /// </summary>
        public CellMovementTracker Tracker { get; }

        /// <summary>
        /// Gets the collection of cells to move.
        /// </summary>
        public IEnumerable<CellViewModelBase> Cells { get; }

        /// <summary>
        /// Gets the collection of current bounds of the collection of cells to move.
        /// </summary>
        public IEnumerable<Int32Rect> CellBounds { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellMovementManager"/> class with the specified collection of cells to move and the relative change
        /// specified by a <see cref="Int32Rect"/>.
        /// </summary>
        /// <param name="cells">The collection of cells to move.</param>
        /// <param name="change">The relative change to apply to each cell.</param>
        /// <param name="displayOnly">Whether the cell changes are for display purposes only.</param>
        public CellMovementManager(IEnumerable<CellViewModelBase> cells, Int32Rect change, bool displayOnly = false)
        {
            int columnOrder = Math.Sign(change.X);
            int rowOrder = Math.Sign(change.Y);
            Cells = cells.OrderByDescending(c => c.Column * columnOrder).OrderByDescending(c => c.Row * rowOrder).ToList();

            _change = change;
            CellBounds = Cells.Select(c => c.Bounds.Add(_change)).ToList();

            Tracker = new CellMovementTracker(cells.First().Grid.Cells, displayOnly);
        }

        /// <summary>
        /// Executes the move strategy. Cells are first checked to see if there is an opening for them in the grid. If not, conflicting cells are removed.
        /// After all cells have been prepared, the new change is applied to each cell.
        /// </summary>
        public void Execute()
        {
            Tracker.BeginDeferredMoves();

            List<CellViewModelBase> removed = new();
            foreach (CellViewModelBase cell in Tracker.Cells.Except(Cells).ToList())
            {
                Int32Rect best = GetBestFit(cell, CellBounds);
                if (best.IsEmpty)
                {
                    removed.Add(cell);

                    Tracker.RemoveCell(cell);
                }
                else if (best != cell.Bounds)
                {
                    Tracker.MoveCell(cell, best.Minus(cell.Bounds));
                }
            }

            foreach (CellViewModelBase cell in Cells.Except(Tracker.Cells))
            {
                Tracker.AddCell(cell);
            }

            if (!_change.IsEmpty)
            {
                foreach (CellViewModelBase cell in Cells)
                {
                    Tracker.MoveCell(cell, _change);
                }
            }

            AfterCellsRemoved?.Invoke(this, removed);

            Tracker.RemoveOverlappingCells();
            Tracker.CommitDeferredMoves();
        }

        /// <summary>
        /// Reverts all moves executed by the current instance.
        /// </summary>
        public void Undo()
        {
            Tracker.Undo();
        }

        /// <summary>
        /// Gets the best position for a cell based on the current contents of the grid.
        /// </summary>
        /// <param name="cell">The cell to find the best fit for.</param>
        /// <param name="newCells">The bounds for the collection of cells to move.</param>
        /// <returns>The best position for the cell. Returns an empty location if all size variations greater than one are taken up in the grid.</returns>
        public static Int32Rect GetBestFit(CellViewModelBase cell, IEnumerable<Int32Rect> newCells)
        {
            Int32Rect bestBounds = Int32Rect.Empty;

            for (int width = cell.ColumnSpan; width >= 1; width--)
            {
                for (int height = cell.RowSpan; height >= 1; height--)
                {
                    if (width * height > (bestBounds.Width * bestBounds.Height))
                    {
                        for (int column = cell.Column; column <= cell.LastColumn - width + 1; column++)
                        {
                            for (int row = cell.Row; row <= cell.LastRow - height + 1; row++)
                            {
                                if (Enumerable.Range(column, width).All(x => Enumerable.Range(row, height).All(y => !newCells.Any(c => x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom))))
                                {
                                    bestBounds = new Int32Rect(column, row, width, height);
                                }
                            }
                        }
                    }
                }
            }

            return bestBounds;
        }
    }
}
