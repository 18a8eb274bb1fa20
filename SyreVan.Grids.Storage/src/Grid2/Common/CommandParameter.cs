/*
 * Holds one command parameter's text value; the Files list is not set by the constructor and stays
 * null until assigned.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common
{
    public class CommandParameter : StorageSerializableBase
    {
        public string Value { get; set; }
        public List<IStorageSaveable> Files { get; set; }

        public CommandParameter(string value)
        {
            Value = value;
        }
    }
}
