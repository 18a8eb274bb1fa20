/*
 * Keeps the grid's cell view models in a position-indexed matrix and, unless a call is
 * display-only, keeps the stored CellCollection in step. Add and Remove work on the matrix and the
 * model together, and the bulk operations are built from them. InsertColumn and InsertRow shift
 * cells, widen cells that span the insertion point, fill gaps, and copy scan blocks from the
 * neighbouring line. RemoveOverlappingCells and AddMissingCells enforce the rule that each grid
 * slot is covered by exactly one cell, creating new cells through the callback given to the
 * constructor. Collection-change events from the matrix are passed on with this object as the
 * sender.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class CellViewModelCollection : ViewModelBase, IEnumerable<CellViewModelBase>,
        INotifyCollectionChanged
    {
        /// <summary>
        /// Called with a column and a row to make a new cell for an empty slot.
        /// </summary>
        private readonly Func<int, int, CellViewModelBase> _createCellCallback;
        private readonly CellCollection _model;
        private readonly CellMatrix _cells;


        /// <summary>
        /// Returns the cell matrix's observable collection of cells.
        /// </summary>
        public ObservableCollection<CellViewModelBase> AsObservableCollection => _cells.AsObservableCollection;

        private int _columnCount;

        public int ColumnCount
        {
            get => _columnCount;
            set
            {
                // Clamped to the range 1 to 25. For example, 30 becomes 25 and 0 becomes 1.
                _columnCount = Math.Max(1, Math.Min(25, value));
                NotifyOfPropertyChange(nameof(ColumnCount));
            }
        }

        private int _rowCount;

        public int RowCount
        {
            get => _rowCount;
            set
            {
                // Clamped to the range 1 to 20.
                _rowCount = Math.Max(1, Math.Min(20, value));
                NotifyOfPropertyChange(nameof(RowCount));
            }
        }

        public CellViewModelBase this[int column, int row]
        {
            get => _cells[column, row];
        }

        public CellViewModelCollection(int columnCount, int rowCount, CellCollection cells,
            Func<int, int, CellViewModelBase> createCellCallback)
        {
            _model = cells;
            _createCellCallback = createCellCallback;
            ColumnCount = columnCount;
            RowCount = rowCount;
            _cells = new CellMatrix();

            _cells.CollectionChanged += OnCollectionChanged;
        }

        public CellViewModelBase HitTest(int x, int y) => _cells.HitTest(x, y);

        public CellViewModelBase Add(CellViewModelBase cell, bool displayOnly = false)
        {
            // Only the slot at the cell's top-left position is checked, and the cell there is the
            // one displaced.
            var existingCell = _cells[cell.Column, cell.Row];

            // Adding a cell that is already in its slot changes nothing and returns that same
            // cell.
            if (existingCell == cell) return cell;

            // The displaced cell's model is removed too, unless displayOnly is set; a null
            // occupant is ignored by Remove.
            Remove(existingCell, displayOnly);

            if (!displayOnly && !_model.Contains(cell.Model))
                _model.Add(cell.Model);

            _cells[cell.Column, cell.Row] = cell;

            // Returns the displaced cell, or null if the slot was empty.
            return existingCell;
        }

        public void Remove(CellViewModelBase? cell, bool displayOnly = false)
        {
            if (cell is not null)
            {
                if (!displayOnly)
                    _model.Remove(cell.Model);

                _cells[cell.Column, cell.Row] = null;
            }
        }

        public List<CellViewModelBase> InsertColumn(int index, InsertRowColumnPosition copyScanBlocksFrom)
        {
            //The cells are copied to a list first, so that moving them does not
            //change the collection being iterated.
            BeginDeferredMoves();

            ColumnCount++;

            // Moving from the highest column down keeps Add from displacing cells that have not
            // moved yet. For example, with cells at columns 3 and 4 and an insert at 3, the cell
            // at 4 moves to 5 first, then the cell at 3 moves to 4. In ascending order, the cell
            // moving to 4 would displace the one still there.
            foreach (var cell in _cells.GetPointInTimeEnumerable()
                         .OrderByDescending(x => x.Column)
                         .ToList())
            {
                if (cell.Column >= index)
                {
                    cell.Column++;
                    Add(cell);
                }
                else if (cell.LastColumn >= index)
                {
                    cell.ColumnSpan++;
                }
            }

            // The new column is empty apart from widened cells, so its remaining slots are filled
            // here.
            var addedCells = AddMissingCells();

            // Insert after takes scan blocks from the column to the left; otherwise from the
            // column to the right.
            var adjacentCovumn = copyScanBlocksFrom == InsertRowColumnPosition.After 
                ? index - 1 : index + 1;

            for (var row = 0; row < RowCount; row++)
            {
                var cell = this[index, row];

                if (cell is null) continue;

                var adjacentCell = HitTest(adjacentCovumn, row);

                // Skipped when the neighbouring position belongs to the same spanning cell, so a
                // cell never copies its own scan block.
                if (adjacentCell != null && cell != adjacentCell)
                    cell.ScanBlock = adjacentCell.ScanBlock;
            }

            CommitDeferredMoves();

            return addedCells;
        }

        public List<CellViewModelBase> InsertRow(int index, InsertRowColumnPosition copyScanBlocksFrom)
        {
            BeginDeferredMoves();

            RowCount++;

            // Sorted by row, highest first, for the same reason as the column sort in
            // InsertColumn.
            foreach (var cell in _cells.GetPointInTimeEnumerable()
                         .OrderByDescending(x => x.Row)
                         .ToList())
            {
                if (cell.Row >= index)
                {
                    cell.Row++;
                    Add(cell);
                }
                else if (cell.LastRow >= index)
                {
                    cell.RowSpan++;
                }
            }

            var addedCells = AddMissingCells();

            var adjacentRow = copyScanBlocksFrom == InsertRowColumnPosition.After 
                ? index - 1 : index + 1;

            for (var column = 0; column < ColumnCount; column++)
            {
                var cell = this[column, index];

                if (cell is null) continue;

                var adjacentCell = HitTest(column, adjacentRow);

                if (adjacentCell != null && cell != adjacentCell)
                    cell.ScanBlock = adjacentCell.ScanBlock;
            }

            CommitDeferredMoves();

            return addedCells;
        }

        /// <summary>
        /// Removes duplicate cells
        /// </summary>
        /// <returns>Cells with conflicting dimensions that couldn't be resolved (i.e. didn't fit in the grid)</returns>
        public List<CellViewModelBase> RemoveOverlappingCells(out List<CellViewModelBase> added,
            bool displayOnly = false)
        {
            // Marks which grid slots are already covered by a kept cell.
            var weights = new bool[ColumnCount, RowCount];
            var invalid = new List<CellViewModelBase>();

            // Sorting by column and then row decides the winner in a clash: the cell found first
            // keeps its slots. For example, A at (0,0) spanning two columns covers (1,0), so B at
            // (1,0) is removed and returned.
            var cells = this.OrderBy(c => c.Column).ThenBy(c => c.Row).ToList();

            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];

                // A cell whose anchor lies outside the grid is dropped; one that overhangs the
                // edge is trimmed and kept.
                if (FitCellWithinGridBounds(cell))
                {
                    bool isWeighted = false;

                    for (var column = cell.Column; column < cell.Column + cell.ColumnSpan; column++)
                    {
                        for (var row = cell.Row; row < cell.Row + cell.RowSpan; row++)
                        {
                            if (weights[column, row])
                            {
                                isWeighted = true;
                                break;
                            }
                        }
                    }

                    if (!isWeighted)
                    {
                        for (var column = cell.Column; column < cell.Column + cell.ColumnSpan; column++)
                        {
                            for (var row = cell.Row; row < cell.Row + cell.RowSpan; row++)
                            {
                                weights[column, row] = true;
                            }
                        }

                        continue;
                    }
                }

                invalid.Add(cell);

                Remove(cell, displayOnly);
                // The index steps back so the next iteration reads the element that moved into the
                // removed position.
                cells.RemoveAt(i--);
            }

            // Fills the slots left empty by removed cells; the created cells are returned through
            // added.
            added = AddMissingCells(displayOnly);

            return invalid;
        }

        public bool IsInsideGridBounds(Int32Rect cellBounds)
        {
            // Only the top-left anchor is tested; spans are trimmed separately by
            // FitCellWithinGridBounds.
            return (cellBounds.Y >= 0 && cellBounds.Y < RowCount &&
                    cellBounds.X >= 0 && cellBounds.X < ColumnCount);
        }

        private bool FitCellWithinGridBounds(CellViewModelBase cell)
        {
            if (!IsInsideGridBounds(cell.Bounds)) return false;

            // Trims a span to the grid edge. For example, RowCount 5, Row 3 and RowSpan 4 give 7 >
            // 5, so RowSpan becomes 2.
            if (cell.Row + cell.RowSpan > RowCount) cell.RowSpan = RowCount - cell.Row;
            if (cell.Column + cell.ColumnSpan > ColumnCount) cell.ColumnSpan = ColumnCount - cell.Column;

            return true;
        }

        public List<CellViewModelBase> AddMissingCells(bool displayOnly = false)
        {
            var addedCells = new List<CellViewModelBase>();

            for (var row = 0; row < RowCount; row++)
            {
                // The column advances by the span of whatever covers the slot, so slots inside a
                // spanning cell are skipped. A cell at column 0 with span 3 moves the scan
                // straight to column 3.
                for (var column = 0; column < ColumnCount;)
                {
                    var cell = HitTest(column, row);

                    if (cell is null)
                    {
                        cell = _createCellCallback(column, row);

                        // Passing displayOnly keeps new cells out of the stored model when only
                        // the display is being rebuilt.
                        Add(cell, displayOnly);
                        addedCells.Add(cell);
                    }

                    column += cell.ColumnSpan;
                }
            }

            return addedCells;
        }

        public void BeginDeferredMoves() => _cells.BeginDeferredMoves();

        public void CommitDeferredMoves() => _cells.CommitDeferredMoves();

        /// <summary>
        /// Enumerates a point-in-time snapshot of the matrix, so callers may add or remove cells
        /// while they iterate.
        /// </summary>
        public IEnumerator<CellViewModelBase> GetEnumerator() => _cells.GetPointInTimeEnumerable().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected override void OnDispose()
        {
            // Detaches from the matrix so it no longer holds a reference to this collection.
            _cells.CollectionChanged -= OnCollectionChanged;

            base.OnDispose();
        }
    }
}
