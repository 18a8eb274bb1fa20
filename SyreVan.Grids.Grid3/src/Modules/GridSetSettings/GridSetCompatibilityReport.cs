/*
 * Rolls up per-grid reports into one score and header text for a whole grid set on a platform. Any
 * set-level incompatibility other than the licensed-on-iPad one, or any grid critical issue (with
 * computer control excluded), makes the set incompatible with score 0. Otherwise the score is the
 * average over accessible grids only.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
    public class GridSetCompatibilityReport
    {
        public GridSetCompatibilityReport()
        {
            GridSetIncompatibilities = new List<Incompatibility>();
            GridCompatibilityReports = new List<GridCompatibilityReport>();
        }

        public string GridSetName { get; set; }
        public IReadOnlyCollection<Incompatibility> GridSetIncompatibilities { get; set; }
        public IReadOnlyCollection<GridCompatibilityReport> GridCompatibilityReports { get; set; }

        private bool HasCriticalIncompatibilities()
        {
            // LicensedGridSetNotSupportedOnIPad is the only set-level type that is not critical.
            if (GridSetIncompatibilities.Any(i => i.Type != IncompatibilityType.LicensedGridSetNotSupportedOnIPad)) return true;
            return GridCompatibilityReports.Any(g => g.HasCriticalIncompatibilities(thisGridOnly: false));
        }

        public double CompatibilityScore
        {
            get
            {
                if (HasCriticalIncompatibilities()) return 0;
                var compatibleGrids = GridCompatibilityReports.Where(g => g.IsAccessible);
                // With no accessible grids there is nothing to average, so the set reports full
                // compatibility.
                if (!compatibleGrids.Any()) return 1;
                return compatibleGrids.Average(r => r.CompatibilityScore);
            }
        }

        public string GetHeader(string platform)
        {
            if (HasCriticalIncompatibilities()) return string.Format("Not compatible with {0}".T("Grid Set Report"), platform);
            // The cast truncates rather than rounds, so 0.999 shows as 99%.
            return string.Format("{0}% compatible with {1}".T("Grid Set Report"), (int)(CompatibilityScore * 100d), platform);
        }
    }
}
