/*
 * A collection of switch identifiers that can be created with a fixed number of empty slots.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Common.Upgrade;
using SyreVan.Grids.Storage.Grid3.Common.Validation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SwitchIdentifierCollection : Collection<SwitchIdentifier>, IStorageSerializable
    {
        XElement IStorageSerializable.OriginalElement { get; set; }

        public SwitchIdentifierCollection() : this(0)
        {
            // required for Xml Serialization
        }
        
        /// <summary>
        /// Fills the collection with size null entries, so a size of 3 gives three slots that
        /// callers set by index. The parameterless form passes 0 and gives an empty collection.
        /// </summary>
        public SwitchIdentifierCollection(int size) : base(Enumerable.Repeat<SwitchIdentifier>(null, size).ToList())
        {
        }

        /// <summary>
        /// Builds a new empty collection on every read, so changes made to one result never reach
        /// the next.
        /// </summary>
        public SwitchIdentifierCollection Default => new SwitchIdentifierCollection();
    }
}
