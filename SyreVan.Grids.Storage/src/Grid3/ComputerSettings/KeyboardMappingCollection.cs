/*
 * Observable list of integer keyboard mappings used for switch input.
 */
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyreVan.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class KeyboardMappingCollection : ObservableCollection<int>
    {
        /// <summary>
        /// Eight zeros, [0,0,0,0,0,0,0,0], the default SwitchesAccessDevice assigns.
        /// </summary>
        public static KeyboardMappingCollection CreateDefault()
        {
            return new KeyboardMappingCollection(Enumerable.Repeat(0, 8));
        }

        /// <summary>
        /// The source is copied into a list first, so later changes to the source do not reach this
        /// collection.
        /// </summary>
        public KeyboardMappingCollection(IEnumerable<int> collection) 
            : base(collection.ToList())
        {
        }

        /// <summary>
        /// Produces an empty collection.
        /// </summary>
        public KeyboardMappingCollection()
        {
        }
    }
}
