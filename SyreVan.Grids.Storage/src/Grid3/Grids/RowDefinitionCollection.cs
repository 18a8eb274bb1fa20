/*
 * Observable list of row definitions that also keeps the XML element it was read from, through an
 * explicit IStorageSerializable property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class RowDefinitionCollection : ObservableCollection<RowDefinition>, IStorageSerializable
    {
        /// <summary>
        /// Creates rowCount separate Medium-height rows; the repeated empty strings only drive the
        /// count, and a negative count throws from Enumerable.Repeat.
        /// </summary>
        public RowDefinitionCollection(int rowCount)
            :
            this(Enumerable.Repeat("", rowCount).Select(x => new RowDefinition()))
        {
        }

        public RowDefinitionCollection(IEnumerable<RowDefinition> items)
            :base(items)
        {
        }
        public RowDefinitionCollection() { }
        #region IOnDeserializedHandler Members

        XElement IStorageSerializable.OriginalElement { get; set; }
        #endregion
    }
}
