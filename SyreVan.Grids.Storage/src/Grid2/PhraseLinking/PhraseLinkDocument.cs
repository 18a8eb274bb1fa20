/*
 * Stores the list of phrase links as one XML file, loading it through the local storage serializer
 * or starting empty when nothing usable is stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.PhraseLinking.Serialization;

namespace SyreVan.Grids.Storage.Grid2.PhraseLinking
{
  public class PhraseLinkDocument : StorageSerializableSaveableBase
  {
    public List<PhraseLink> PhraseLinks { get; set; }

    public static PhraseLinkDocument CreateOrLoad(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string fileName)
    {
      var file = localStorageSaveableDataSerializer.LoadFile(fileName);
      // A missing file and one with zero bytes both give a new empty document under the requested
      // name.
      if (file == null || file.Data.Length == 0)
      {
        return new PhraseLinkDocument { FileName = fileName };
      }

      using (var stream = new MemoryStream(file.Data))
      {
        // The loaded file's own FileName, not the fileName argument, becomes the document's name.
        return FromXDocument(XDocument.Load(stream), file.FileName, localStorageSaveableDataSerializer);
      }
    }

    public static PhraseLinkDocument FromXDocument(XDocument doc, string fileName, LocalStorageSaveableDataSerializer dataSerializer)
    {
      // The parsed XML text is passed on as the original data alongside the deserialized links.
      return PopulateOriginalFileData(new PhraseLinkDocumentSerializer(dataSerializer).Deserialize(doc), doc.ToString(), fileName, dataSerializer);
    }

    public override string Serialize()
    {
      return new XDocument(new PhraseLinkDocumentSerializer(DataSerializer).Serialize(this)).ToString();
    }

    public PhraseLinkDocument()
    {
      // PhraseLinks starts as an empty list so serialization has something to iterate.
      PhraseLinks = new List<PhraseLink>();
    }
  }
}
