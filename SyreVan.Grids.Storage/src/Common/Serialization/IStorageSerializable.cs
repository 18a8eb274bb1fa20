/*
 * Exposes a settable XElement, OriginalElement, on serializable objects.
 */
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public interface IStorageSerializable
    {
        XElement OriginalElement { get; set; }
    }
}
