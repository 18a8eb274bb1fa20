/*
 * Splits a group's targets into rows or into columns, depending on the CellScanningOrder given,
 * through ScanGroupingUtility.GetScanGroups. Each child group gets a spoken description taken from
 * its own targets. A split is offered only when it yields at least two groups and fewer groups
 * than there are targets.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Processors.Util;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;
using System.Linq;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping
{
    public class RowColumnScanGrouper : IScanGrouper
    {
        private readonly CellScanningOrder _pattern = CellScanningOrder.RowColumn;

        public RowColumnScanGrouper(CellScanningOrder pattern)
        {
            // Any order other than RowColumn or ColumnRow throws, so the RowColumn default is
            // replaced only by a valid value.
            if (pattern != CellScanningOrder.RowColumn && pattern != CellScanningOrder.ColumnRow)
                throw new ArgumentOutOfRangeException("Pattern must be RowColumnScan or ColumnRowScan.");
            _pattern = pattern;
        }

        public bool CanCreateChildGroups(IScanGroup group)
        {
            if (!group.UngroupedTargets.Any())
                return false;

            // The check builds the full child collection, so it costs as much as CreateChildGroups
            // itself.
            var child = CreateChildGroups(group);
            if (child == null)
                return false;

            // A split with as many groups as targets, such as 4 targets in 4 separate rows,
            // narrows nothing and is refused. By contrast, 6 targets in 2 rows gives 2 groups and
            // passes.
            if (child.Count() >= group.UngroupedTargets.Count())
                return false;

            return true;
        }

        public IScanGroupCollection CreateChildGroups(IScanGroup group)
        {
            // RowColumn maps to Down progress, and ColumnRow maps to Right.
            var progressDirection = _pattern == CellScanningOrder.RowColumn ?
                ProgressDirection.Down : ProgressDirection.Right;

            var childTargetCollections = ScanGroupingUtility.GetScanGroups(group.UngroupedTargets, _pattern).ToList();

            // Fewer than two groups returns null, which CanCreateChildGroups treats as no split.
            if (childTargetCollections.Count < 2)
                return null;

            // Children are flagged as row/column scanning rather than block scanning.
            var childGroups = childTargetCollections.Select(x => group.CreateChildGroup(x, GetAudioDescription(x, _pattern), progressDirection, true, false));

            return new ScanGroupCollection(group, childGroups);
        }

        private static AudioDescription GetAudioDescription(TargetCollection targets, CellScanningOrder pattern)
        {
            switch (pattern)
            {
                case CellScanningOrder.ColumnRow:
                    // Picks the target with the highest Column, breaking ties by the smallest
                    // ColumnSpan, and uses its ColumnAudioDescription. For example, with targets
                    // at columns 1 and 4, the one at 4 supplies the description.
                    return targets.OrderByDescending(t => t.GridCoordinates.Column).ThenBy(t => t.GridCoordinates.ColumnSpan).First().ColumnAudioDescription;

                case CellScanningOrder.RowColumn:
                    // Rows follow the same rule, using Row, RowSpan and RowAudioDescription.
                    return targets.OrderByDescending(t => t.GridCoordinates.Row).ThenBy(t => t.GridCoordinates.RowSpan).First().RowAudioDescription;

                case CellScanningOrder.SingleCellOnly:
                case CellScanningOrder.LeftToRight:
                    return targets.First().AudioDescription;

                default:
                    throw new NotImplementedException("Unexpected CellScanningOrder pattern");
            }
            
        }
    }
}
