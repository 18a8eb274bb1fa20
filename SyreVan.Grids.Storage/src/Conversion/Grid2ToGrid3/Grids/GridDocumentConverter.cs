using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    /// <summary>
    /// Converter from Grid2 format grids to Grid 3 format grids.
    /// </summary>
    public static class GridDocumentConverter
    {
        /// <summary>
        /// Converts a Grid2 format grid to a Grid3 format grid.
        /// </summary>
        public static Grid3.Grids.Grid Convert(GridConverterContext context,
                                               string gridName,
                                               GridDocument g2GridDocument,
                                               Grid2.Grids.WordList g2WordList,
                                               Grid2.Grids.Phrases g2Phrases,
                                               Grid2WorkspaceAndState gridWorkspace,
                                               bool flipRightToLeft)
        {
            var rv = GridConverter.Convert(context, gridName, g2GridDocument.Grid, g2WordList, g2Phrases, gridWorkspace, flipRightToLeft);
            rv.RootFolder = "Grids\\" + gridName;
            rv.FileName = g2GridDocument.FileName;
            return rv;
        }

        /// <summary>
        /// Converts a Grid3 format grid back Grid2 format grid.
        /// </summary>
        public static GridDocument ConvertBack(Grid2.User g2User, GridSet g3GridSet, string gridName, Grid3.Grids.Grid g3Grid)
        {
            return new GridDocument()
            {
                Grid = GridConverter.ConvertBack(g3GridSet, g3Grid),
                FileName = g3Grid.FileName,
            };
        }
    }
}
