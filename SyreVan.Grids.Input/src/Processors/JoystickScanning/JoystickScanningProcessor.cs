/*
 * Drives joystick scanning over a grid of targets. One cell, held as a row and column, is
 * highlighted, and each Advance jumps to the next other target in the current JoystickDirection.
 * Scanning starts near the centre of all targets, either on the first Advance or when targets are
 * replaced and the highlighted target is not among them. Every lookup goes through FilterTargets
 * and GetTarget, so navigation, highlighting, progress and activation share one filtered set. Only
 * MoveTo changes the cell, clearing the old highlight before drawing the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Util;

namespace SyreVan.Grids.Input.Processors.JoystickScanning
{
    public class JoystickScanningProcessor : ProcessorBase, IScanningInputProcessor
    {
        private readonly IActivator _activator;
        /// <summary>
        /// Chooses between VisibleTargets and ActivatableTargets in FilterTargets, and is fixed at
        /// construction.
        /// </summary>
        private readonly bool _skipEmptyCells;

        /// <summary>
        /// True once a starting cell has been chosen. It is cleared while targets are replaced, and
        /// ResetScan leaves it false when no targets pass the filter.
        /// </summary>
        private bool _isScanning;
        /// <summary>
        /// The highlighted cell. It may be any cell inside a spanning target rather than its
        /// top-left cell, and it is the reference point for distance ordering.
        /// </summary>
        private int _row;
        private int _column;

        public event EventHandler<ValueEventArgs<ScanDirection>> ScanDirectionChanged;
        
        public override TargetCollection Targets
        {
            get { return base.Targets; }
            set
            {
                // Remember which target is highlighted before the collection changes; when not
                // scanning there is nothing to keep.
                ITarget currentTarget = _isScanning ? GetTarget(_row, _column) : null;
                _isScanning = false;
                base.Targets = value;
                // If the same target survives the filter, keep the row and column and re-highlight
                // whatever the new collection puts at that cell; otherwise start again from the
                // centre.
                if (currentTarget != null && FilterTargets().Contains(currentTarget))
                {
                    MoveTo(_row, _column);
                    _isScanning = true;
                }
                else
                {
                    ResetScan();
                }
            }
        }

        public JoystickScanningProcessor(Highlighter highlighter, IActivator activator, bool skipEmptyCells) : base(highlighter)
        {
            _activator = activator;
            _skipEmptyCells = skipEmptyCells;
            // Right is the default until a caller sets JoystickDirection.
            JoystickDirection = JoystickDirection.Right;

            AddDisposeAction(() => ClearHighlight());
        }

        public JoystickDirection JoystickDirection { get; set; }

        #region IScanningInputProcessor Members
        public bool IsAdvanceAvailable
        {
            // False when nothing passes the filter, when no target covers the current cell, or
            // when no other target lies in the current direction.
            get { return FilterTargets().Any() && GetAdvanceTargetCoordinates() != null; }
        }

        public bool Advance()
        {
            // The first Advance only picks the starting cell; later ones move. When nothing lies
            // ahead the cell stays put, and true is returned either way.
            if (_isScanning)
            {
                GridCoordinates? nextProspect = GetAdvanceTargetCoordinates();
                if (nextProspect != null)
                {
                    MoveTo(nextProspect.Value.Row, nextProspect.Value.Column);
                }
            }
            else
            {
                ResetScan();
            }
            return true;
        }

        public void ShowAdvanceProgress(ProgressDisplayer progressDisplayer, double progress, ScanDirection direction)
        {
            if (progressDisplayer == null)
            {
                return;
            }
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget == null)
            {
                return;
            }
            // Using the joystick it doesn't make sense to differentiate between backward and forward
            // scanning, since the direction is always towards the next cell. However, we set the 
            // progress direction to some direction in the correct axis to have the progress shown in 
            // the correct place.
            switch (JoystickDirection)
            {
                // Each joystick direction maps to the matching progress direction, while the scan
                // direction passed in is still forwarded unchanged to ShowProgress.
                case JoystickDirection.Down:
                    progressDisplayer.ProgressDirection = ProgressDirection.Down;
                    break;
                case JoystickDirection.Left:
                    progressDisplayer.ProgressDirection = ProgressDirection.Left;
                    break;
                case JoystickDirection.Right:
                    progressDisplayer.ProgressDirection = ProgressDirection.Right;
                    break;
                case JoystickDirection.Up:
                    progressDisplayer.ProgressDirection = ProgressDirection.Up;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            progressDisplayer.ShowProgress(currentTarget, progress, direction);
        }

        public void RemoveAdvanceProgress()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget != null)
            {
                currentTarget.RemoveProgress();
            }
        }

        public bool IsAcceptAvailable
        {
            // Accept is offered only after a starting cell exists, not merely because some target
            // happens to cover the default row 0, column 0.
            get { return _isScanning; }
        }

        public void ShowAcceptProgress(ProgressDisplayer progressDisplayer, double progress)
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget != null)
            {
                // Accept progress always uses ScanDirection.Forward.
                progressDisplayer.ShowProgress(currentTarget, progress, ScanDirection.Forward);
            }
        }

        public void RemoveAcceptProgress()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget != null)
            {
                currentTarget.RemoveProgress();
            }
        }

        public void Accept()
        {
            // The highlight is cleared before activation. The callback re-highlights the same cell
            // only if scanning is still active when the activator calls it back, since the Targets
            // setter may have reset the scan.
            ClearHighlight();
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget != null)
            {
                _activator.Activate(currentTarget, () =>
                {
                    if (_isScanning)
                    {
                        MoveTo(_row, _column);
                    }
                });
            }
        }
        #endregion

        private void ClearHighlight()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget != null)
            {
                // Wrapping the target lets OfType drop it when it is not IHighlightable, so such
                // targets are not cleared here.
                Highlighter.ClearHighlights(new[] {currentTarget}.OfType<IHighlightable>());
            }
        }

        private ITarget GetTarget(int row, int column)
        {
            // SingleOrDefault throws InvalidOperationException if two filtered targets cover the
            // same cell, so filtered targets must not overlap.
            return FilterTargets().SingleOrDefault(t => t.GridCoordinates.EffectiveRows.Contains(row) && t.GridCoordinates.EffectiveColumns.Contains(column));
        }
        
        private void ResetScan()
        {
            TargetCollection filteredTargets = FilterTargets();
            // With no targets the scan does not start, and _isScanning stays false in both
            // callers.
            if (!filteredTargets.Any())
            {
                return;
            }
            // Centre of the whole grid, taken as the midpoint of the lowest and highest column and
            // row; columns 0 to 4 and rows 0 to 2 give X 2, Y 1.
            Point centreOfGridCoordinates = GetCentre(filteredTargets.SelectMany(t => t.GridCoordinates.EffectiveColumns).Distinct(), filteredTargets.SelectMany(t => t.GridCoordinates.EffectiveRows).Distinct());
            // OrderBy is stable, so on equal distances the earlier target in the collection wins.
            Point nearestToCentre = filteredTargets // Get all the targets that are avaiable for scanning 
                .Select(t => GetCentre(t.GridCoordinates.EffectiveColumns, t.GridCoordinates.EffectiveRows)) // Select the 'central' point of each target
                .OrderBy(t => t.DistanceFrom(centreOfGridCoordinates)) // Order by distance of each point from the centre of all targets
                .First(); // Select the closest to the centre
            // Y is the row and X the column. Math.Round rounds half to even, so a target spanning
            // columns 2 and 3 has centre 2.5 and starts at column 2, while columns 3 and 4 give
            // 3.5 and column 4.
            MoveTo((int) Math.Round(nearestToCentre.Y), (int) Math.Round(nearestToCentre.X)); // This may not be the same as any of the targets 'central' points.
            _isScanning = true;
        }

        private Point GetCentre(IEnumerable<int> columns, IEnumerable<int> rows)
        {
            // Uses only the extremes: columns 1, 2 and 7 give X 4 whatever lies between them.
            return new Point((columns.Min() + columns.Max()) / 2d, (rows.Min() + rows.Max()) / 2d);
        }

        private GridCoordinates? GetAdvanceTargetCoordinates()
        {
            switch (JoystickDirection)
            {
                case JoystickDirection.Down:
                    return GetTargetCoordinatesDown();
                case JoystickDirection.Left:
                    return GetTargetCoordinatesLeft();
                case JoystickDirection.Right:
                    return GetTargetCoordinatesRight();
                case JoystickDirection.Up:
                    return GetTargetCoordinatesUp();
                default:
                    // An unknown direction throws here, which also makes IsAdvanceAvailable throw
                    // whenever targets exist.
                    throw new ArgumentOutOfRangeException("JoystickDirection");
            }
        }

        private GridCoordinates? GetTargetCoordinatesUp()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget == null)
            {
                return null;
            }
            // Example: from a target at row 3 spanning columns 1 and 2 with _column 2, column 2 is
            // scanned upward before column 1, and then the other columns by distance. The first
            // column that holds any other target decides the result.
            foreach (int columnIndex in OrderedFilteredColumns(currentTarget))
            {
                // Rows run from just above the target's top row up to the smallest row of any
                // filtered target. A found currentTarget means the filtered set is non-empty for
                // Min.
                for (int rowIndex = currentTarget.GridCoordinates.Row - 1; rowIndex >= FilterTargets().SelectMany(t => t.GridCoordinates.EffectiveRows).Min(); rowIndex--)
                {
                    ITarget targetPosition = GetTarget(rowIndex, columnIndex);
                    if (targetPosition != currentTarget && targetPosition != null)
                    {
                        // Returns the 1x1 cell that was hit (column first in the constructor), not
                        // the found target's origin; MoveTo then highlights the target covering
                        // that cell.
                        return new GridCoordinates(columnIndex, rowIndex, 1, 1);
                    }
                }
            }
            return null;
        }

        private GridCoordinates? GetTargetCoordinatesDown()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget == null)
            {
                return null;
            }
            foreach (int columnIndex in OrderedFilteredColumns(currentTarget))
            {
                // Starts at Row + RowSpan, the first row below the target's span, and runs to the
                // largest row of any filtered target.
                for (int rowIndex = currentTarget.GridCoordinates.Row + currentTarget.GridCoordinates.RowSpan; rowIndex <= FilterTargets().SelectMany(t => t.GridCoordinates.EffectiveRows).Max(); rowIndex++)
                {
                    ITarget targetPosition = GetTarget(rowIndex, columnIndex);
                    if (targetPosition != currentTarget && targetPosition != null)
                    {
                        return new GridCoordinates(columnIndex, rowIndex, 1, 1);
                    }
                }
            }
            return null;
        }

        private GridCoordinates? GetTargetCoordinatesLeft()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget == null)
            {
                return null;
            }
            // Mirrors the vertical searches: rows the target occupies come first, nearest _row
            // first, and each row is scanned leftwards from just before Column down to the
            // smallest filtered column.
            foreach (int rowIndex in OrderedFilteredRows(currentTarget))
            {
                for (int columnIndex = currentTarget.GridCoordinates.Column - 1; columnIndex >= FilterTargets().SelectMany(t => t.GridCoordinates.EffectiveColumns).Min(); columnIndex--)
                {
                    ITarget targetPosition = GetTarget(rowIndex, columnIndex);
                    if (targetPosition != currentTarget && targetPosition != null)
                    {
                        return new GridCoordinates(columnIndex, rowIndex, 1, 1);
                    }
                }
            }
            return null;
        }

        private GridCoordinates? GetTargetCoordinatesRight()
        {
            ITarget currentTarget = GetTarget(_row, _column);
            if (currentTarget == null)
            {
                return null;
            }
            foreach (int rowIndex in OrderedFilteredRows(currentTarget))
            {
                // Starts at Column + ColumnSpan, just past the target's span. A row with a hit
                // ends the search even if a later row has a target at a nearer column.
                for (int columnIndex = currentTarget.GridCoordinates.Column + currentTarget.GridCoordinates.ColumnSpan; columnIndex <= FilterTargets().SelectMany(t => t.GridCoordinates.EffectiveColumns).Max(); columnIndex++)
                {
                    ITarget targetPosition = GetTarget(rowIndex, columnIndex);
                    if (targetPosition != currentTarget && targetPosition != null)
                    {
                        return new GridCoordinates(columnIndex, rowIndex, 1, 1);
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Returns a collection of row indices in order or the distance from the current row.  All coordinates within
        /// RowSpan of all targets are traversed.
        /// 
        /// Order is by row whether <see cref="currentTarget"/> occupies row or not, then by distance from current row.
        /// </summary>
        private IOrderedEnumerable<int> OrderedFilteredRows(ITarget currentTarget)
        {
            // With _row 3 and a current target covering rows 3 and 4, rows 3 and 4 come first,
            // then row 2 (one away) before row 5 (two away).
            return FilterTargets()
                   .SelectMany(t => t.GridCoordinates.EffectiveRows)
                   .OrderBy(r => currentTarget.GridCoordinates.EffectiveRows.Contains(r) ? 0 : 1)
                   .ThenBy(r => Math.Abs(r - _row));
        }

        /// <summary>
        /// Returns a collection of column indices in order or the distance from the current column.  All coordinates within
        /// ColumnSpan of all targets are traversed.
        /// 
        /// Order is by column whether <see cref="currentTarget"/> occupies column or not, then by distance from current column.
        /// </summary>
        private IOrderedEnumerable<int> OrderedFilteredColumns(ITarget currentTarget)
        {
            // Same ordering measured from _column. A column covered by several targets appears
            // once per target, which only rescans the same cells.
            return FilterTargets()
                   .SelectMany(t => t.GridCoordinates.EffectiveColumns)
                   .OrderBy(r => currentTarget.GridCoordinates.EffectiveColumns.Contains(r) ? 0 : 1)
                   .ThenBy(r => Math.Abs(r - _column));
        }

        private TargetCollection FilterTargets()
        {
            // It is called afresh by every lookup, so a change in which targets pass is seen on
            // the next call.
            return !_skipEmptyCells ? VisibleTargets() : ActivatableTargets(Grids.Storage.Grid3.ComputerSettings.AccessDeviceType.JoystickMouse);
        }

        private void MoveTo(int row, int column)
        {
            // Clear before updating the indices, because ClearHighlight finds the target by the
            // old row and column and clearing afterwards would leave the old target highlighted.
            ClearHighlight();
            _row = row;
            _column = column;
            // If no target covers the new cell, GetTarget returns null and that null is what
            // Highlight receives.
            Highlighter.Highlight(GetTarget(_row, _column));
        }
    }
}
