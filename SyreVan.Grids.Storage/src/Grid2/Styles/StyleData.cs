/*
 * Holds the style collection saved as one XML file, loaded through the local storage serializer or
 * started empty when no file exists.
 */
using System.IO;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Styles.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Styles
{
  public class StyleData : StorageSerializableSaveableBase
  {
    public static StyleData CreateOrLoad(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string fileName)
    {
      var file = localStorageSaveableDataSerializer.LoadFile(fileName);
      // Only a null file gives a new document; a returned file with empty data still goes to
      // XDocument.Load, unlike PhraseLinkDocument.
      if (file == null)
      {
        return new StyleData { FileName = fileName };
      }

      using (var stream = new MemoryStream(file.Data))
      {
        return FromXDocument(XDocument.Load(stream), file.FileName, localStorageSaveableDataSerializer);
      }
    }

    public static StyleData FromXDocument(XDocument doc, string fileName, LocalStorageSaveableDataSerializer dataSerializer)
    {
      // The source XML text is kept as the original data with the file name and serializer.
      return PopulateOriginalFileData(new StyleDataSerializer().Deserialize(doc), doc.ToString(), fileName, dataSerializer);
    }

    public override string Serialize()
    {
      return new XDocument(new StyleDataSerializer().Serialize(this)).ToString();
    }

    public StyleData()
    {
      // Styles starts as an empty collection so Serialize has one to write.
      Styles = new GridSetStyleCollection();
    }

    public GridSetStyleCollection Styles { get; set; }
  }
}
