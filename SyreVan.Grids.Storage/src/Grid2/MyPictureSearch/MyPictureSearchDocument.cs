/*
 * Loads a set of named pictures from a multi-value index file, turning the first value under each
 * key into a GridImage. CreateOrLoad falls back to an empty document carrying the requested file
 * name when the file can't be opened.
 */
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.Grids.Serialization;
using SyreVan.IO;
using SyreVan.Symbols.Indexing;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid2.MyPictureSearch
{
  public class MyPictureSearchDocument : StorageSerializableSaveableBase
  {
    public Dictionary<string, GridImage> MyPictures { get; set; }

    public static MyPictureSearchDocument CreateOrLoad(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string fileName, string cultureName)
    {
      var folder = localStorageSaveableDataSerializer.OpenFile(fileName);
      return folder != null ? FromFile(folder, fileName, cultureName, localStorageSaveableDataSerializer) : new MyPictureSearchDocument { FileName = fileName };
    }

    public static MyPictureSearchDocument FromFile(IArchiveEntry file, string fileName, string cultureName, LocalStorageSaveableDataSerializer dataSerializer)
    {
      // Each key maps to the image read from its first value, with referenced files fetched
      // through the data serializer; a key with no values makes First throw.
      var index = new MultiValueIndex(file, cultureName);

      var result = new MyPictureSearchDocument
      {
        MyPictures = index.GetAllKeys().ToDictionary(k => k, k =>
          GridImageSerializer.Deserialize(index.Values(k).First(), dataSerializer.LoadFile))
      };

      // The original-data text handed over is whatever Serialize returns for this document.
      return PopulateOriginalFileData(result, result.Serialize(), fileName, dataSerializer);
    }

    public override string Serialize()
    {
      return null;
    }

    public MyPictureSearchDocument()
    {
      MyPictures = new Dictionary<string, GridImage>();
    }
  }
}
