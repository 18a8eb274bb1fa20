/*
 * Reads a legal text's product name and update time from XML. A missing Product yields null, while
 * a missing UpdatedAt makes DateTime.Parse throw ArgumentNullException.
 */
using System;
using System.Xml.Linq;
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences
{
	public class LegalTextMetadata
	{
		public string Product { get; set; }
		public DateTime UpdatedAt { get; set; }

		public static LegalTextMetadata FromXml(XElement node)
		{
			return new LegalTextMetadata
			{
				UpdatedAt = DateTime.Parse(node.Element("UpdatedAt")?.Value),
				Product = node.Element("Product")?.Value
			};
		}
	}
}
