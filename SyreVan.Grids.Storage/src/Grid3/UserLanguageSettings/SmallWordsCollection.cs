/*
 * Keeps small words as a plain string collection. The list constructor copies its input, and the
 * explicit OriginalElement holds an XElement for the storage serializer.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class SmallWordsCollection : Collection<string>, IStorageSerializable
    {

        public SmallWordsCollection(IEnumerable<string> values)
            : base(values.ToList())
        {

        }

        public SmallWordsCollection()
        {

        }

        XElement IStorageSerializable.OriginalElement { get; set; }

    }
}
