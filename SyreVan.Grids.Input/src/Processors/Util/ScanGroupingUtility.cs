/*
 * Splits a target collection into row or column scan groups for the chosen scanning order. Each
 * row (or column) index becomes a group of the targets spanning it. Repeated groups, groups
 * contained in another, and groups holding nothing new are then removed. A separate helper removes
 * targets repeated across the groups of an existing collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.Util
{
    public static class ScanGroupingUtility
    {
        /// <summary>
        /// Returns groups in ascending row or column index order; an empty collection yields no
        /// groups, and an unsupported pattern throws.
        /// </summary>
        public static IEnumerable<TargetCollection> GetScanGroups(this TargetCollection group, CellScanningOrder pattern)
        {
            var scanningOrderStrategy = ScanningOrderStrategyFactory.GetStrategy(pattern);

            // Targets spanning several rows join every row's group. For RowColumn, A spanning rows
            // 0–1 in column 0 and B in row 0, column 1 give row 0 = [A,B] and row 1 = [A].
            var unorderedGroups = group.SelectMany(scanningOrderStrategy.EffectiveCoordinateSelector)
                .Distinct()
                .OrderBy(c => c)
                .Select(c => group.Where(t => scanningOrderStrategy.EffectiveCoordinateSelector(t).Contains(c)))
                .Select(ts => new TargetCollection(ts.OrderBy(scanningOrderStrategy.OrderKeySelector)));

            var uniqueGroups = new List<TargetCollection>();
            foreach (var eachGroup in unorderedGroups)
            {
                // SequenceEqual compares order as well as members, so only groups with the same
                // targets in the same order count as repeats.
                if (!uniqueGroups.Any(x => x.SequenceEqual(eachGroup)))
                {
                    uniqueGroups.Add(eachGroup);
                }
            }
            
            // Keeps a group only if, for every other group, it has some target outside that group;
            // in the example, [A] lies inside [A,B] and is dropped.
            var filteredUniqueGroups = uniqueGroups.Where(x =>
                uniqueGroups.All(y => x == y || x.Except(y).Any()));
            
            var itemsInPreviousGroups = new List<ITarget>();
            var dedupedUniqueGroups = new List<TargetCollection>();
            foreach (var group1 in filteredUniqueGroups)
            {
                // Groups whose targets all appeared earlier are skipped, but their targets are
                // still added to the seen list.
                if (group1.Any(x => !itemsInPreviousGroups.Contains(x)))
                {
                    dedupedUniqueGroups.Add(group1);
                }
                itemsInPreviousGroups.AddRange(group1);
            }
            return dedupedUniqueGroups;
            
        }

        /// <summary>
        /// Mutates the groups in place, keeping only the first occurrence of each target in group
        /// order, and returns the same collection.
        /// </summary>
        public static IScanGroupCollection FilterOnDistinctTargets(IScanGroupCollection scanGroups)
        {
            var seenTargets = new List<ITarget>();
            foreach (var group in scanGroups)
            {
                // Iterates a snapshot so that targets can be removed from UngroupedTargets during
                // the loop.
                foreach (var target in group.UngroupedTargets.ToList())
                {
                    if (!seenTargets.Contains(target))
                    {
                        seenTargets.Add(target);
                    } 
                    else
                    {
                        group.UngroupedTargets.Remove(target);
                    }
                }
            }
            return scanGroups;
        }

        private static class ScanningOrderStrategyFactory
        {
            public static IScanningOrderStrategy GetStrategy(CellScanningOrder cellScanningOrder)
            {
                switch (cellScanningOrder)
                {
                    case CellScanningOrder.RowColumn:
                        return new RowColumnScanningOrderStrategy();

                    case CellScanningOrder.ColumnRow:
                        return new ColumnRowScanningOrderStrategy();
                    
                    default:
                        // Any order other than RowColumn and ColumnRow throws.
                        throw new ArgumentOutOfRangeException("cellScanningOrder");
                }
            }
        }

        private interface IScanningOrderStrategy
        {
            Func<ITarget, IEnumerable<int>> EffectiveCoordinateSelector { get; }
            Func<ITarget, int> OrderKeySelector { get; }
        }

        private class RowColumnScanningOrderStrategy : IScanningOrderStrategy
        {
            /// <summary>
            /// Groups by effective rows and orders within a group by column; the ColumnRow strategy
            /// below swaps the two.
            /// </summary>
            public Func<ITarget, IEnumerable<int>> EffectiveCoordinateSelector => t => t.GridCoordinates.EffectiveRows;
            public Func<ITarget, int> OrderKeySelector => t => t.GridCoordinates.Column;
        }

        private class ColumnRowScanningOrderStrategy : IScanningOrderStrategy
        {
            public Func<ITarget, IEnumerable<int>> EffectiveCoordinateSelector => t => t.GridCoordinates.EffectiveColumns;
            public Func<ITarget, int> OrderKeySelector => t => t.GridCoordinates.Row;
        }
    }
}
