/*
 * A list of auto-content command groups that also holds unknown XML elements and attributes
 * through IKeepsUnknownNodes. The interface is implemented explicitly, so these lists are
 * reachable only through a cast to that interface.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class AutoContentCommandCollectionList : List<AutoContentCommandCollection>, IKeepsUnknownNodes
	{
		List<XElement> IKeepsUnknownNodes.UnknownElements { get; set; }
		List<XAttribute> IKeepsUnknownNodes.UnknownAttributes { get; set; }

		public AutoContentCommandCollectionList(IEnumerable<AutoContentCommandCollection> values) : base(values)
		{
		}

		public AutoContentCommandCollectionList()
		{ }
	}
}
