/*
 * Gives serializable models a hidden slot for the XML element they were read from.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    public abstract class StorageSerializableBase : IStorageSerializable
    {
        XElement IStorageSerializable.OriginalElement { get; set; }
    }
}
