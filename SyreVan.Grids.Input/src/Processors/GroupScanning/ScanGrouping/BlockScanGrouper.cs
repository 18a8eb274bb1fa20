/*
 * Splits a group's targets by each target's ScanBlock number, giving one child group per block
 * from 1 to 8 in ascending order. Targets with any other block number are left out of every child
 * group. A group only splits when at least two such blocks are present.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Targets;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping
{
    public class BlockScanGrouper : IScanGrouper
    {
        public bool CanCreateChildGroups(IScanGroup group)
        {
            return GetGroups(group).Count() > 1;
        }

        public IScanGroupCollection CreateChildGroups(IScanGroup group)
        {
            // Each child is flagged as block scanning rather than row/column scanning, and takes
            // its spoken description from its first target.
            var childGroups = GetGroups(group)
                .Select(g => group.CreateChildGroup(new TargetCollection(g), g.First().ScanBlockAudioDescription, GetGroupProgressDirection(g), false, true));

            return new ScanGroupCollection(group, childGroups);
        }

        /// <summary>
        /// Block numbers outside this set, such as 0 or 9, are dropped in GetGroups.
        /// </summary>
        private static readonly int[] _validGroups = new int[] { 1, 2, 3, 4, 5, 6, 7, 8 };

        private const int MaximumScanBlocks = 8;

        private static IEnumerable<BlockGrouping> GetGroups(IScanGroup group)
        {
            // Distinct followed by GroupBy gives one BlockGrouping per block number, and each
            // grouping lazily re-filters the full UngroupedTargets for its own number.
            return group.UngroupedTargets
                .Select(t => t.ScanBlock)
                .Distinct()
                .Where(g => _validGroups.Contains(g))
                .OrderBy(i => i)
                .GroupBy(i => i, (i, x) => new BlockGrouping(i, group.UngroupedTargets.Where(t => t.ScanBlock == i)));
        }

        private static ProgressDirection GetGroupProgressDirection(BlockGrouping group)
        {
            // A block whose targets all sit in one effective column progresses Right. A block
            // spanning two or more columns, for example columns 2 and 3, progresses Down.
            return group.SelectMany(t => t.GridCoordinates.EffectiveColumns).Distinct().Count() == 1 ? ProgressDirection.Right : ProgressDirection.Down;
        }

        /// <summary>
        /// A minimal IGrouping keyed by block number, wrapping a deferred target sequence.
        /// </summary>
        private class BlockGrouping : IGrouping<int, ITarget>
        {
            private readonly int _scanBlock;
            private readonly IEnumerable<ITarget> _targets;

            public int Key => _scanBlock;

            public BlockGrouping(int scanBlock, IEnumerable<ITarget> targets)
            {
                _scanBlock = scanBlock;
                _targets = targets;
            }

            public IEnumerator<ITarget> GetEnumerator()
            {
                return _targets.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
