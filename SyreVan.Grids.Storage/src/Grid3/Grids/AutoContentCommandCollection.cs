/*
 * Groups commands under one auto-content type name for XML storage. Commands starts as an empty
 * collection rather than null.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class AutoContentCommandCollection 
	{
		[XmlAttribute]
		public string AutoContentType { get; set; }

		[XmlArray]
		[XmlArrayItem(typeof(Command))]
		public CommandCollection Commands { get; set; }

		public AutoContentCommandCollection()
		{
			Commands = new CommandCollection();
		}
	}
}
