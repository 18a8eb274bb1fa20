/*
 * Holds the state that command conversion for one cell shares: the cell converter context, the
 * Grid2 picture and a serializer for locally stored data. The serializer writes into the Grid2
 * user's archive, under a path made of "Grids" and the cell's grid name, with the given file name
 * prefix.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.IO;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common
{
    public class CommandConversionContext
    {
        public CellConverterContext CellContext { get; private set; }
        public LocalStorageSaveableDataSerializer LocalDataSerializer { get; private set; }
        public GridImage G2Picture { get; private set; }

        public CommandConversionContext(CellConverterContext cellContext, string fileNamePrefix, GridImage g2Picture)
        {
            CellContext = cellContext;
            G2Picture = g2Picture;

            LocalDataSerializer = new LocalStorageSaveableDataSerializer(cellContext.GridContext.G2User.DataSerializer.Archive, Path.Combine("Grids", cellContext.GridName), fileNamePrefix);
        }
    }
}
