/*
 * Stores phrases as a map from integer key to text, loaded from and saved to XML through
 * PhrasesSerializer. CreateOrLoad returns a deserialised instance when the file exists, and
 * otherwise an empty one that remembers the requested file name.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Grids.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public class Phrases : StorageSerializableSaveableBase
    {
        public Phrases()
        {
            Items = new Dictionary<int, string>();
        }

        public Dictionary<int, string> Items { get; private set; }

        public static Phrases CreateOrLoad(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer,
            string fileName)
        {
            var file = localStorageSaveableDataSerializer.LoadFile(fileName);
            if (file != null)
                using (var stream = new MemoryStream(file.Data))
                {
                    // The name the storage layer reports in file.FileName is kept, rather than the
                    // requested name.
                    return FromXDocument(XDocument.Load(stream), file.FileName);
                }

            return new Phrases { FileName = fileName };
        }

        public static Phrases FromXDocument(XDocument doc, string fileName)
        {
            var serializer = new PhrasesSerializer();
            var phrases = serializer.Deserialize(doc);
            // No data serializer is supplied here, unlike for the grid document and the word list.
            return PopulateOriginalFileData(phrases, doc.ToString(), fileName, null);
        }

        public override string Serialize()
        {
            var doc = new XDocument(new PhrasesSerializer().Serialize(this));
            return doc.ToString();
        }
    }
}
