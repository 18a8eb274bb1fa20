/*
 * Builds the Styles section of a grid set report, with one entry per cell style, sorted by display
 * name, saying how many cells use it and on which grids. A cell counts as using a style when its
 * BasedOnStyle equals the style key, ignoring case.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Translation;
using System;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public class StylesSectionViewModel : ReportSectionViewModel
    {
        public StylesSectionViewModel() : base(StringTranslator.T("Styles", "Grid Set Report"))
        { }

        protected override void DoAnalysis(GridSetViewModel gridSet)
        {
            // Built-in styles use their built-in display name instead of the stored Name, both for
            // sorting and in the report text.
            Func<GridSetStyle, string> getStyleName = s => GridSetStyleCollection.IsBuiltInStyleKey(s.Key) ? GridSetStyleCollection.GetBuiltInStyleDisplayName(s.Key) : s.Name;

            //  catch styles not used by any cells
            foreach (var style in gridSet.StorageGridSet.CellStyles.Styles.OrderBy(s => getStyleName(s)))
            {
                var gridsWhereStyleIsUsed = gridSet.StorageGridSet.Grids
                    .Where(g => g.Grid.Cells.Any(c => style.Key.Equals(c.Content.Style.BasedOnStyle, StringComparison.OrdinalIgnoreCase)))
                    .ToList();

                // Sums only over grids already found to use the style, so 3 matching cells on grid
                // A and 2 on grid B give "used 5 times on 2 grids".
                var totalCellCount = gridsWhereStyleIsUsed.Sum(g => g.Grid.Cells.Count(c => style.Key.Equals(c.Content.Style.BasedOnStyle, StringComparison.OrdinalIgnoreCase)));
                var styleName = getStyleName(style);

                if (totalCellCount == 0)
                {
                    // Unused styles pass true to AddItem, while used styles pass false to
                    // AddGridList.
                    AddItem(string.Format(StringTranslator.T("{0} is not used", "Grid Set Report"), styleName), true);
                }
                else

                {
                    // A single matching cell always reads "used once"; otherwise the wording
                    // depends on whether one grid or several contain the style.
                    var itemText = totalCellCount == 1 ? string.Format(StringTranslator.T("{0} is used once", "Grid Set Report"), styleName) :
                        gridsWhereStyleIsUsed.Count() == 1 ? string.Format(StringTranslator.T("{0} is used {1} times on 1 grid", "Grid Set Report"), styleName, totalCellCount) :
                            string.Format(StringTranslator.T("{0} is used {1} times on {2} grids", "Grid Set Report"), styleName, totalCellCount, gridsWhereStyleIsUsed.Count());

                    AddGridList(itemText, gridsWhereStyleIsUsed.Select(g => g.Name), false);
                }
            }
        }

    }
}
