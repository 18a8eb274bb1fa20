/*
 * A list of cells that also keeps an XML element, reachable only through the storage-serializable
 * interface it implements explicitly.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
  public class CellCollection : List<Cell>, IStorageSerializable
  {
    public CellCollection(IEnumerable<Cell> cells) : base(cells)
    {
    }

    public CellCollection()
    {
    }

    XElement IStorageSerializable.OriginalElement { get; set; }
  }
}
