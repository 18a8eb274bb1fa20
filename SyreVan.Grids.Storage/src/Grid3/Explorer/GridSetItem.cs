/*
 * Explorer entry for a grid set whose DisplayName is the stored Name without its extension.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.Grid3.Explorer
{
    public class GridSetItem : ExplorerItem
    {
        [XmlIgnore]
        public String DisplayName
        {
            get { return Path.GetFileNameWithoutExtension(Name); }
            // Setting keeps the current extension. With Name "Home.gridset", setting "Work" gives
            // "Work.gridset"; with no extension, Name becomes the value alone.
            set { Name = value + Path.GetExtension(Name); }
        }

        public GridSetItem()
        {

        }

        public GridSetItem(String name)
        {
            Name = name;
        }
    }
}
