/*
 * One row of a grid: its size, written as an XML attribute whose declared default matches the
 * constructor's Medium, plus an optional audio description.
 */
using SyreVan.Grids.Storage.XmlSerialization;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class RowDefinition : KeepsUnknownNodesBase
    {
        [XmlAttribute, DefaultValue(ColumnRowSize.Medium)]
        public ColumnRowSize Height { get; set; }
        
        #region Audio Description
        public string AudioDescription { get; set; }
        #endregion
        public RowDefinition()
        {
            Height = ColumnRowSize.Medium;
        }

        public override string ToString()
        {
            return "Height: " + Height.ToString();
        }
    }
}
