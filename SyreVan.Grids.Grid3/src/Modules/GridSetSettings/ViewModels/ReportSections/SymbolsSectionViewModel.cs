/*
 * Fills the symbols section of a grid set report. The symbols on each grid's images are split into
 * library symbols and embedded data symbols. Library symbols get one heading and grid list per
 * library, ordered by translated library name. All data symbols then share a single heading and
 * list added after them, and each heading's wording depends on how many symbols and grids it
 * covers.
 */
namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    using System.Collections.Generic;
    using System.Linq;
    using Grid3.Modules.GridViewer.ViewModels;
    using SyreVan.Symbols;
    using SyreVan.Translation;

    public class SymbolsSectionViewModel : ReportSectionViewModel
    {
        public SymbolsSectionViewModel()
            : base(StringTranslator.T("Symbols", "Grid Set Report", null, null))
        {
        }

        protected override void DoAnalysis(GridSetViewModel gridSet)
        {
            // Symbols remains a deferred query for each grid, so it is re-run every time it is
            // enumerated below.
            var grids = gridSet.StorageGridSet.Grids
                .Select(g => new { GridName = g.Name, Symbols = g.Grid.GetImages().Select(i => i.GetSymbol()) })
                .ToList();
            // Within one grid, symbols sharing a PictureReference collapse to the first one, but a
            // picture used on two grids still counts once on each. Grids with no library symbols
            // are dropped.
            var allLibrarySymbols = grids
                .Select(g => new
                {
                    g.GridName,
                    Symbols = g.Symbols.OfType<LibrarySymbol>().GroupBy(s => s.PictureReference).Select(p => p.First()).ToList()
                })
                .Where(g => g.Symbols.Any())
                .ToList();

            // Library ids are grouped ignoring case, matching the per-grid filter below.
            foreach (var library in allLibrarySymbols.SelectMany(g => g.Symbols).GroupBy(i => i.SymbolReference.LibraryId, System.StringComparer.OrdinalIgnoreCase).OrderBy(l => GetSymbolLibraryName(l.Key)))
            {
                string libraryName = GetSymbolLibraryName(library.Key);
                var libraryGrids = allLibrarySymbols
                    .Select(g => new { g.GridName, Symbols = g.Symbols.Where(s => string.Equals(s.SymbolReference.LibraryId, library.Key, System.StringComparison.OrdinalIgnoreCase)) })
                    .Where(s => s.Symbols.Any())
                    .ToList();

                string heading;
                // A library count of 1 means one symbol on one grid. Otherwise the number of grids
                // picks the wording: for example, 5 symbols spread over 2 grids takes the third
                // form.
                if (library.Count() == 1)
                    heading = string.Format(StringTranslator.T("1 symbol from {0}", "Grid Set Report", null, null), libraryName, libraryGrids.Single().GridName);
                else if (libraryGrids.Count() == 1)
                    heading = string.Format(StringTranslator.T("{0} symbols from {1} on 1 grid", "Grid Set Report", null, null), library.Count(), libraryName);
                else
                    heading = string.Format(StringTranslator.T("{0} symbols from {1} on {2} grids", "Grid Set Report", null, null), library.Count(), libraryName, libraryGrids.Count());

                AddGridList(heading, libraryGrids.Select(x => new System.Tuple<string, IEnumerable<object>>(x.GridName, x.Symbols.Select(s => new ReportSymbolItemViewModel(s)))));
            }

            // Data symbols are not deduplicated, so every occurrence is counted.
            var allDataSymbols = grids
                .Select(g => new { g.GridName, Symbols = g.Symbols.OfType<DataSymbol>().ToList() })
                .Where(s => s.Symbols.Any())
                .ToList();
            if (allDataSymbols.Any())
            {
                int dataSymbolCount = allDataSymbols.SelectMany(s => s.Symbols).Count();
                string heading;
                if (dataSymbolCount == 1)
                    heading = string.Format(StringTranslator.T("1 embedded image on {0}", "Grid Set Report", null, null), allDataSymbols.Single().GridName);
                else if (allDataSymbols.Count() == 1)
                    heading = string.Format(StringTranslator.T("{0} embedded images on 1 grid", "Grid Set Report", null, null), dataSymbolCount);
                else
                    heading = string.Format(StringTranslator.T("{0} embedded images on {1} grids", "Grid Set Report", null, null), dataSymbolCount, allDataSymbols.Count());

                AddGridList(heading, allDataSymbols.Select(x => new System.Tuple<string, IEnumerable<object>>(x.GridName, x.Symbols.Select(s => new ReportSymbolItemViewModel(s)))));
            }
        }

        /// <summary>
        /// Lowercases the reference, drops its first and last characters and translates what
        /// remains, so "[Abc]" is looked up as "abc". A reference shorter than two characters makes
        /// Substring throw.
        /// </summary>
        internal static string GetSymbolLibraryName(string reference)
        {
            return StringTranslator.T(reference.ToLower().Substring(1, reference.Length - 2), "Symbol Libraries", null, null);
        }
    }
}
