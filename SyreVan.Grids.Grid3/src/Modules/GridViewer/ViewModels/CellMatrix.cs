/*
 * Keeps grid cell view models in two synchronized forms: a sparse column-then-row lookup used for
 * placement and hit testing, and a flat ObservableCollection whose change notifications go to
 * CollectionChanged subscribers. The indexer setter is the one path for placing, moving and
 * replacing cells, and it updates the lookup, a reverse map from cell to position, and the flat
 * collection together. Between BeginDeferredMoves and CommitDeferredMoves, changes to the flat
 * collection are queued instead of applied, so a cell removed and re-added in one block becomes a
 * single Move. GetPointInTimeEnumerable shows the queued result without committing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    internal sealed class CellMatrix : INotifyCollectionChanged
    {
        #region Fields

        private readonly ObservableCollection<CellViewModelBase> _inner;

        /// <summary>
        /// Sparse storage keyed by column then row. Column dictionaries are created on first read
        /// by the indexer getter and never removed, and emptied slots hold null rather than being
        /// deleted.
        /// </summary>
        private readonly Dictionary<Int32, Dictionary<Int32, CellViewModelBase>> _cells;
        /// <summary>
        /// Reverse map from a cell to its current position. A replaced cell keeps its key with a
        /// null value, which the setter treats the same as a cell that was never placed.
        /// </summary>
        private readonly Dictionary<CellViewModelBase, Tuple<Int32, Int32>> _cellPositions;

        #endregion Fields

        #region INotifyCollectionChanged Members

        /// <summary>
        /// Handlers attach directly to the flat collection, so they see its Add, Remove and Move
        /// notifications, including those replayed on commit.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { _inner.CollectionChanged += value; }
            remove { _inner.CollectionChanged -= value; }
        }

        #endregion INotifyCollectionChanged Members

        public ObservableCollection<CellViewModelBase> AsObservableCollection { get { return _inner; } }

        public CellViewModelBase this[Int32 column, Int32 row]
        {
            get
            {
                Dictionary<Int32, CellViewModelBase> columnDict;
                if (!_cells.TryGetValue(column, out columnDict))
                {
                    // Creating the column dictionary here lets the setter write
                    // _cells[column][row] without checking for the column itself.
                    _cells.Add(column, columnDict = new Dictionary<Int32, CellViewModelBase>());
                }

                CellViewModelBase cell;
                columnDict.TryGetValue(row, out cell);
                return cell;
            }
            set
            {
                CellViewModelBase toReplace = this[column, row];

                if (ReferenceEquals(toReplace, value))
                {
                    // nothing to do here
                    return;
                }

                Tuple<Int32, Int32> oldColumnAndRow = null;

                if (value != null)
                {
                    value.Column = column;
                    value.Row = row;
                    // Finds a value that is already placed elsewhere, so it is moved rather than
                    // added to the flat collection a second time.
                    _cellPositions.TryGetValue(value, out oldColumnAndRow);
                }

                _cells[column][row] = value;

                // Example: moving cell A from (1,2) onto (3,4), where B sits, writes A into (3,4)
                // and skips Add because A had a position. It then removes B, nulls B's position,
                // clears (1,2) and records A at (3,4).
                if (value != null && oldColumnAndRow == null)
                {
                    // unless cell already exists
                    Add(value);
                }

                if (toReplace != null)
                {
                    _cellPositions[toReplace] = null;
                    Remove(toReplace);
                }

                // Clears the slot the moved cell came from so the cell is not found at two
                // positions. The old and new slots can't be the same, because that case already
                // returned early.
                if (oldColumnAndRow != null)
                {
                    _cells[oldColumnAndRow.Item1][oldColumnAndRow.Item2] = null;
                }

                if (value != null)
                {
                    _cellPositions[value] = new Tuple<Int32, Int32>(column, row);
                }
            }
        }

        /// <summary>
        /// Scans columns from x down to 0 and, within each column, rows from y down to 0. Only the
        /// nearest non-null cell in each column is asked whether it covers (x, y), so a cell placed
        /// earlier can still be hit. Negative x or y returns null without checking anything, and
        /// each column read creates an empty column entry through the getter.
        /// </summary>
        public CellViewModelBase HitTest(Int32 x, Int32 y)
        {
            for (Int32 col = x; col >= 0; col--)
            {
                for (Int32 row = y; row >= 0; row--)
                {
                    var cell = this[col, row];
                    if (cell != null)
                    {
                        if (cell.HitTest(x, y))
                        {
                            return cell;
                        }
                        else
                        {
                            // (col,row) cell was not hit; move on to the next column
                            break;
                        }
                    }
                }
            }

            return null;
        }

        public CellMatrix()
        {
            _inner = new ObservableCollection<CellViewModelBase>();

            _cells = new Dictionary<Int32, Dictionary<Int32, CellViewModelBase>>();
            _cellPositions = new Dictionary<CellViewModelBase, Tuple<Int32, Int32>>();
        }

        #region Performance optimisation

        // we don't want this observable collection to fire CollectionChanged for all moves - it would be unusably slow without this optimisation
        private readonly List<DeferredOperation> _deferredOperations = new List<DeferredOperation>();
        /// <summary>
        /// True between BeginDeferredMoves and CommitDeferredMoves. Blocks cannot nest: beginning
        /// twice or committing without a begin throws.
        /// </summary>
        private Boolean _inDeferredMovesBlock;

        private enum DeferredOperationType { Add, Remove, Move }

        private sealed class DeferredOperation
        {
            public DeferredOperationType OperationType;
            public CellViewModelBase Item;

            public DeferredOperation(DeferredOperationType operationType, CellViewModelBase item)
            {
                this.OperationType = operationType;
                this.Item = item;
            }

            public override string ToString()
            {
                return $"{OperationType} {Item}";
            }
        }

        #region Performance optimisation methods

        private void Add(CellViewModelBase item)
        {
            if (_inDeferredMovesBlock)
            {
                // A pending Remove of the same item means it was replaced and then placed again in
                // this block, so the pair becomes one Move and observers don't see it leave and
                // return.
                var lastRemoval = _deferredOperations.FindLast(x => x.OperationType == DeferredOperationType.Remove && ReferenceEquals(x.Item, item));
                if (lastRemoval != null)
                {
                    _deferredOperations.Remove(lastRemoval);
                    _deferredOperations.Add(new DeferredOperation(DeferredOperationType.Move, item));
                }
                else
                {
                    _deferredOperations.Add(new DeferredOperation(DeferredOperationType.Add, item));
                }
            }
            else
            {
                _inner.Add(item);
            }
        }

        private void Remove(CellViewModelBase item)
        {
            if (_inDeferredMovesBlock)
            {
                _deferredOperations.Add(new DeferredOperation(DeferredOperationType.Remove, item));
            }
            else
            {
                _inner.Remove(item);
            }
        }

        #endregion Performance optimisation methods

        public void BeginDeferredMoves()
        {
            if (_inDeferredMovesBlock)
            {
                throw new InvalidOperationException();
            }

            _inDeferredMovesBlock = true;
        }

        public void CommitDeferredMoves()
        {
            if (!_inDeferredMovesBlock)
            {
                throw new InvalidOperationException();
            }

            // Queued operations are replayed in the order they were recorded, and each one raises
            // its own CollectionChanged event on _inner.
            ApplyDeferredOperations(_inner);
            _deferredOperations.Clear();

            _inDeferredMovesBlock = false;
        }

        private void ApplyDeferredOperations(ObservableCollection<CellViewModelBase> applyTo)
        {
            foreach (var deferredOperation in _deferredOperations)
            {
                switch (deferredOperation.OperationType)
                {
                    case DeferredOperationType.Add:
                        applyTo.Add(deferredOperation.Item);
                        break;
                    case DeferredOperationType.Remove:
                        applyTo.Remove(deferredOperation.Item);
                        break;
                    case DeferredOperationType.Move:
                        // Move needs index to move *to*, we put them at the end:
                        applyTo.Move(applyTo.IndexOf(deferredOperation.Item), applyTo.Count - 1);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Returns a collection separate from _inner, so callers can iterate while the matrix
        /// changes. Inside a deferred block it already reflects the queued operations, which stay
        /// queued for CommitDeferredMoves.
        /// </summary>
        public IEnumerable<CellViewModelBase> GetPointInTimeEnumerable()
        {
            if (_inDeferredMovesBlock)
            {
                // iterate original, but with deferred operations applied:
                var tempInternalCollection = new ObservableCollection<CellViewModelBase>(_inner);
                ApplyDeferredOperations(tempInternalCollection);
                return tempInternalCollection;
            }
            else
            {
                // iterate a copy:
                return _inner.ToList();
            }
        }

        #endregion Performance optimisation
    }
}
