/*
 * Describes one grid column by its relative Width, Medium unless set, and an optional audio
 * description. The constructor assigns the same value that DefaultValue declares, and ToString
 * gives, for example, "Width: Medium".
 */
using System.ComponentModel;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class ColumnDefinition : KeepsUnknownNodesBase
	{
		[XmlAttribute]
		[DefaultValue(ColumnRowSize.Medium)]
		public ColumnRowSize Width { get; set; }

		public string AudioDescription { get; set; }

		public ColumnDefinition()
		{
			Width = ColumnRowSize.Medium;
		}

		public override string ToString()
		{
			return "Width: " + Width;
		}
	}
}
