/*
 * Wraps the style collection for storage under a Styles element with Style items, and delegates
 * change tracking to the collection's IsDirty flag.
 */
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Styles
{
    public class StyleData : SerializableUnknownNodesBase<StyleData> 
    {
        [XmlArray("Styles")]
        [XmlArrayItem("Style", typeof(GridSetStyle))]
        public GridSetStyleCollection Styles { get; set; }

        public StyleData()
        {
            Styles = new GridSetStyleCollection();
        }

        protected override bool GetHasChanged()
        {
            return Styles.IsDirty;
        }

        public override void ResetChanged()
        {
            Styles.IsDirty = false;
        }
    }
}
