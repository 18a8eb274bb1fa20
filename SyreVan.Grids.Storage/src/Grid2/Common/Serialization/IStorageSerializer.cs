/*
 * Reads a storage-serializable T from an XML container or directly from an element, and writes T
 * back as an XElement.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    internal interface IStorageSerializer<T> where T : IStorageSerializable
    {
        T Deserialize(XContainer element);
        T DeserializeDirect(XElement element);
        XElement Serialize(T value);
    }
}
