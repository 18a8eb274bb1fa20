/*
 * Holds a command's identifier and its parameters keyed by integer index, with an empty parameter
 * map ready for entries.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common
{
    public class Command : StorageSerializableBase
    {
        public string Id { get; set; }
        public Dictionary<int, CommandParameter> Parameters { get; set; }

        public Command()
        {
            Parameters = new Dictionary<int, CommandParameter>();
        }
    }
}
