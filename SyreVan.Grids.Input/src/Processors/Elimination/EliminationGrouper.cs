/*
 * Splits a target collection into the child groups used in elimination scanning. Split asks the
 * collection for its scan groups in one direction, then puts the first half of them, rounded up,
 * into one collection and the rest into a second collection. Directed crosses the horizontal and
 * vertical halves into four quadrants. VH and HV each return two halves, and fall back to the
 * other direction when the first direction produces an empty second half. GetChildGroup recomputes
 * every group on each call and picks one by index.
 */
using System;
using System.Linq;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Processors.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.Elimination
{
    public static class EliminationGrouper
    {
        public static TargetCollection GetChildGroup(TargetCollection targets, EliminationMethod eliminationMethod, int groupIndex)
        {
            TargetCollection[] groups = GetChildGroups(targets, eliminationMethod);

            // An index outside the array throws. Valid indexes are 0 to 3 for Directed and 0 to 1
            // for the other methods.
            return groups[groupIndex];
        }

        public static TargetCollection[] GetChildGroups(TargetCollection targets, EliminationMethod eliminationMethod)
        {
            switch (eliminationMethod)
            {
                case EliminationMethod.Directed:
                    // Quadrants can be empty. If one direction yields a single scan group, its
                    // second half is empty, and so are the two quadrants built from it.
                    TargetCollection[] horizontalGroups = SplitHorizontally(targets);
                    TargetCollection[] verticalGroups = SplitVertically(targets);

                    return new[] 
                    {
                        new TargetCollection(horizontalGroups[0].Intersect(verticalGroups[0])), 	// Horizontal 1, Vertical 1
                        new TargetCollection(horizontalGroups[0].Intersect(verticalGroups[1])),		// Horizontal 1, Vertical 2
                        new TargetCollection(horizontalGroups[1].Intersect(verticalGroups[0])),		// Horizontal 2, Vertical 1
                        new TargetCollection(horizontalGroups[1].Intersect(verticalGroups[1]))		// Horizontal 2, Vertical 2
                    };

                case EliminationMethod.VH:
                    TargetCollection[] groups = SplitHorizontally(targets);

                    // An empty second half means the horizontal split found fewer than two scan
                    // groups, so the vertical split is tried. If that also fails, the result is
                    // all targets and an empty group.
                    if (!groups[1].Any())
                    {
                        groups = SplitVertically(targets);
                    }

                    return groups;

                case EliminationMethod.HV:
                    TargetCollection[] invertedGroups = SplitVertically(targets);

                    // This mirrors VH, but the vertical split is tried first.
                    if (!invertedGroups[1].Any())
                    {
                        invertedGroups = SplitHorizontally(targets);
                    }

                    return invertedGroups;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static TargetCollection[] SplitHorizontally(TargetCollection targets)
        {
            return Split(targets, CellScanningOrder.Horizontal);
        }

        private static TargetCollection[] SplitVertically(TargetCollection targets)
        {
            return Split(targets, CellScanningOrder.Vertical);
        }

        private static TargetCollection[] Split(TargetCollection targets, CellScanningOrder splitDirection)
        {
            var groups = targets.GetScanGroups(splitDirection).ToList();

            // With fewer than two scan groups, the whole collection comes back with an empty
            // partner, so callers always receive exactly two elements.
            if (groups.Count() < 2)
            {
                // No split along this row / column
                return new[]
                {
                    targets,
                    new TargetCollection()
                };
            }

            // The first half takes the larger share. For example, five scan groups give
            // Ceiling(2.5) = 3 in the first half and 2 in the second.
            var first = groups.Take((int)Math.Ceiling(groups.Count() / 2.0)).ToList();

            // The second half is the scan groups not taken into the first, compared by equality.
            var second = groups.Except(first).ToList();

            // Distinct stops a target that appears in more than one scan group of the same half
            // from being added twice.
            var firstCollection = new TargetCollection(first.SelectMany(r => r).Distinct());
            var secondCollection = new TargetCollection(second.SelectMany(r => r).Distinct());

            return new[] { firstCollection, secondCollection };
        }
    }
}
