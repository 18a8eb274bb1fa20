/*
 * Wraps a Grid as a saveable XML document. CreateOrLoad reads the stored bytes. FromXDocument
 * hands the parsed XML to GridDocumentSerializer and records the original text. Serialize writes
 * the grid back through the same serializer class, built from the DataSerializer property.
 */
using System;
using System.IO;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Grids.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public class GridDocument : StorageSerializableSaveableBase
    {
        public GridDocument()
        {
            Grid = new Grid();
        }

        public static GridDocument CreateOrLoad(LocalStorageSaveableDataSerializer dataSerializer, string fileName)
        {
            var file = dataSerializer.LoadFile(fileName);
            if (file != null)
                try{
                    // Any exception from reading or parsing lands in the catch below; it is logged
                    // and not rethrown.
                    using (var stream = new XmlSanitizingStream(new MemoryStream(file.Data))) { 
                        return FromXDocument(dataSerializer, XDocument.Load(stream), file.FileName);
                    }
                } catch (Exception e){
                    Logger.Instance.WarnFormat("Failed to deserialise {0}: {1}", file.FileName, e);
                }
            // Reached when the file is missing or fails to load. The new document holds the empty
            // Grid from the constructor and keeps the requested file name.
            return new GridDocument { FileName = fileName };
        }

        public static GridDocument FromXDocument(LocalStorageSaveableDataSerializer dataSerializer, XDocument doc,
            string fileName)
        {
            var serializer = new GridDocumentSerializer(dataSerializer);
            var grid = serializer.Deserialize(doc);
            // The original XML text, file name and data serializer are passed along with the grid.
            return PopulateOriginalFileData(grid, doc.ToString(), fileName, dataSerializer);
        }

        public override string Serialize()
        {
            var serializer = new GridDocumentSerializer(DataSerializer);
            // The serializer's root element becomes the whole document, so the output is a single
            // sensorygrid element.
            var doc = new XDocument(serializer.Serialize(this));
            return doc.ToString();
        }

        public Grid Grid { get; set; }
    }
}
