/*
 * A list of cells that keeps an XElement for IStorageSerializable, reachable only through that
 * interface.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class CellCollection : List<Cell>, IStorageSerializable
	{
		XElement IStorageSerializable.OriginalElement { get; set; }

		public CellCollection(IEnumerable<Cell> cells) : base(cells)
		{
		}

		public CellCollection()
		{ }
	}
}
