/*
 * Splits any group of two or more targets into one child per target, ordered by grid row then
 * column or column then row. The progress direction is fixed for the progression orders and
 * inferred from how the targets line up for the row/column orders. Each child holds one target and
 * is neither row/column nor block scanned.
 */
using System;
using System.Linq;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping {
	public class SimpleScanGrouper : IScanGrouper {
		private CellScanningOrder _parentScanningOrder;

		public SimpleScanGrouper(CellScanningOrder parentScanningOrder) {
			_parentScanningOrder = parentScanningOrder;
		}

		public bool CanCreateChildGroups(IScanGroup group) {
			// Single targets and empty groups are declined, so a one-target child is not split
			// again by this grouper.
			return group.UngroupedTargets.Count() > 1;
		}

		public IScanGroupCollection CreateChildGroups(IScanGroup group) {
			ITarget[] targets = group.UngroupedTargets.ToArray();
			IOrderedEnumerable<ITarget> orderedTargets;
			ProgressDirection progressDirection;
			switch(_parentScanningOrder) {
				case CellScanningOrder.Progression:
					orderedTargets = OrderTargetsByRowThenColumn(targets);
					progressDirection = ProgressDirection.Right;
					return ConstructScanGroupCollection(group, orderedTargets, progressDirection);
				case CellScanningOrder.RowsThenColumns:
					orderedTargets = OrderTargetsByRowThenColumn(targets);
					progressDirection = DetermineMultiCellScanProgressDirection(targets);
					return ConstructScanGroupCollection(group, orderedTargets, progressDirection);
				case CellScanningOrder.VerticalProgression:
					orderedTargets = OrderTargetsByColumnThenRow(targets);
					progressDirection = ProgressDirection.Down;
					return ConstructScanGroupCollection(group, orderedTargets, progressDirection);
				case CellScanningOrder.ColumnsThenRows:
					orderedTargets = OrderTargetsByColumnThenRow(targets);
					progressDirection = DetermineMultiCellScanProgressDirection(targets);
					return ConstructScanGroupCollection(group, orderedTargets, progressDirection);
			}
			throw new ArgumentOutOfRangeException();
		}

		private ScanGroupCollection ConstructScanGroupCollection(IScanGroup group, IOrderedEnumerable<ITarget> orderedTargets, ProgressDirection progressDirection) {
			// Select is lazy; the ScanGroupCollection constructor enumerates it once, and each
			// CreateChildGroup call builds that child's own subtree.
			var scanTargets = orderedTargets.Select(t => group.CreateChildGroup(new TargetCollection(t), t.AudioDescription, progressDirection, false, false));
			return new ScanGroupCollection(group, scanTargets);
		}

		private IOrderedEnumerable<ITarget> OrderTargetsByColumnThenRow(ITarget[] targets) {
			return targets.OrderBy(target => target.GridCoordinates.Column).ThenBy(target => target.GridCoordinates.Row);
		}

		private IOrderedEnumerable<ITarget> OrderTargetsByRowThenColumn(ITarget[] targets) {
			return targets.OrderBy(target => target.GridCoordinates.Row).ThenBy(target => target.GridCoordinates.Column);
		}

		private ProgressDirection DetermineMultiCellScanProgressDirection(ITarget[] targets) {
			// Counts how many targets cover each effective column and each row, keeping only the
			// largest count of each.
			var columnSummary = targets.SelectMany(t => t.GridCoordinates.EffectiveColumns).GroupBy(x => x).Select(group => new { column = group.Key, count = group.Count() }).OrderByDescending(s => s.count).First();
			var rowSummary = targets.SelectMany(t => t.GridCoordinates.EffectiveRows).GroupBy(x => x).Select(group => new { row = group.Key, count = group.Count() }).OrderByDescending(s => s.count).First();
			// Ties go Right. Example: three one-cell targets in row 4, columns 0 to 2: top column
			// count 1, row 4 count 3, so Right; the same three stacked in one column give 3
			// against 1, so Down.
			if(columnSummary.count <= rowSummary.count) {
				return ProgressDirection.Right;
			}
			return ProgressDirection.Down;
		}
	}
}
