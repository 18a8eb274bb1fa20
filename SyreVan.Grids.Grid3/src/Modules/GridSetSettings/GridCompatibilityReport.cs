/*
 * Summarises how well one grid works on a target platform as a score from 0 to 1, built from
 * per-cell reports and grid-level incompatibilities. A critical incompatibility forces the score
 * to 0. Otherwise the score is the average of the cell scores, plus one extra term for unsupported
 * grid commands. CellCompatibilityReports and GridIncompatibilities are only set after
 * construction, so they must be assigned before any score, ToString or AllIncompatibilities is
 * read.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
    public class GridCompatibilityReport
    {
        public GridCompatibilityReport(GridContainer grid, bool isAccessible)
        {
            GridName = grid.Name;
            TotalGridCommandCount = grid.Grid.Commands.Count;
            IsAccessible = isAccessible;
        }

        public string GridName { get; }
        public int TotalGridCommandCount { get; }
        public bool IsAccessible { get; }

        /// <summary>
        /// Passing true also counts ComputerControlNotSupported as critical; the set-level report
        /// passes false, so that type alone does not sink a whole grid set.
        /// </summary>
        public bool HasCriticalIncompatibilities(bool thisGridOnly) => GridIncompatibilities.Any(i => i.Type == IncompatibilityType.SymbolLibraryNotSupportedOnIPad || i.Type == IncompatibilityType.SymbolLibraryNotSupportedOnGridPlayer || i.Type == IncompatibilityType.FileSizeExceeded || (thisGridOnly && i.Type == IncompatibilityType.ComputerControlNotSupported));
        public IReadOnlyCollection<CellCompatibilityReport> CellCompatibilityReports { get; set; }
        public IReadOnlyCollection<Incompatibility> GridIncompatibilities { get; set; }
        /// <summary>
        /// Only the cell incompatibilities are deduplicated with the comparer; grid-level ones are
        /// prepended as they are.
        /// </summary>
        public IEnumerable<Incompatibility> AllIncompatibilities => GridIncompatibilities.Concat(CellCompatibilityReports.SelectMany(c => c.Incompatibilities).Distinct(new Incompatibility.EqualityComparer()));
        public double CompatibilityScore
        {
            get
            {
                if (HasCriticalIncompatibilities(thisGridOnly: true)) return 0;
                double score = CellCompatibilityReports.Sum(r => r.CompatibilityScore);
                int count = CellCompatibilityReports.Count;
                if (TotalGridCommandCount > 0)
                {
                    // Example: 2 of 8 commands unsupported gives 0.75. With three cells scoring 1,
                    // 0.5 and 1, the result is (2.5 + 0.75) / 4 = 0.8125.
                    double penalty = 1 - (double)GridIncompatibilities.Where(i => i.Type == IncompatibilityType.GridCommandNotSupported).Count() / TotalGridCommandCount;
                    score += penalty;
                    count++;
                }
                // A grid with no cells and no commands counts as fully compatible.
                if (count == 0) return 1;
                return score / count;
            }
        }

        public override string ToString()
        {
            // The f0 format rounds, so a score of 0.8125 shows as "Name 81%".
            return string.Format(HasCriticalIncompatibilities(thisGridOnly: true) ? "{0} (not compatible)".T("Grid Set Report") : "{0} {1:f0}%", GridName, CompatibilityScore * 100d);
        }
    }
}
