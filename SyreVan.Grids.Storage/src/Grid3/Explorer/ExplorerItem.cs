/*
 * Abstract base for entries on explorer pages, each with a name written as an XML attribute.
 */
using System;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Explorer
{
    public abstract class ExplorerItem
    {
        public const string GridSetsInfoFileExtension = ".info";
        public const string GridSetsInfoFileName = "GridSetsInfo.info";

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Runtime types must be identical, so a folder never matches a grid set that has the same
        /// name.
        /// </summary>
        public bool Matches(ExplorerItem item, StringComparison stringComparision = StringComparison.CurrentCultureIgnoreCase)
        {
            return item.GetType() == GetType()
                && String.Equals(Name, item.Name, stringComparision);
        }
    }
}
