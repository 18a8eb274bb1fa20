/*
 * Converts a named grid container between formats, passing the grid document itself to
 * GridDocumentConverter. Convert picks the workspace entry by container name and passes the flip
 * setting through. ConvertBack also converts the word list separately from the document.
 */
using Grid2Container = SyreVan.Grids.Storage.Grid2.Grids.GridContainer;
using Grid3Container = SyreVan.Grids.Storage.Grid3.Grids.GridContainer;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class GridContainerConverter
    {
        public static Grid3Container Convert(GridConverterContext context, Grid2Container g2GridContainer, Grid2WorkspaceDictionary workspaceDictionary, bool flipRightToLeft)
        {
            // The container name is used both for the new container and as the key into
            // workspaceDictionary.
            return new Grid3Container(context.G3GridSet, g2GridContainer.Name)
            {
                Grid = GridDocumentConverter.Convert(context, g2GridContainer.Name, g2GridContainer.GridDocument, g2GridContainer.WordList, g2GridContainer.Phrases, workspaceDictionary[g2GridContainer.Name], flipRightToLeft)
            };
        }

        public static Grid2Container ConvertBack(Grid2.User g2User, Grid3.GridSet g3GridSet, Grid3Container g3GridContainer)
        {
            // The word list is taken from the Grid 3 grid rather than from the converted document.
            return new Grid2Container(g2User, g3GridContainer.Name)
            {
                GridDocument = GridDocumentConverter.ConvertBack(g2User, g3GridSet, g3GridContainer.Name, g3GridContainer.Grid),
                WordList = WordListConverter.ConvertBack(g3GridContainer.Grid.WordList)
            };
        }
    }
}
