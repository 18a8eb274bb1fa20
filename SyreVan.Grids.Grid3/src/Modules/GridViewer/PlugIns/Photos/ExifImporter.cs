/*
 * Stand-in for the operating system's image codecs, through which a photo is taken in with its EXIF data
 * (its orientation applied) before it is attached. There are no codecs here: the photo is taken in as it
 * is stored, its EXIF data kept in the file.
 */
using System.IO;
using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
  public class ExifImporter : IExifImporter
  {
    public Stream ImportExif(string path) => new MemoryStream(File.ReadAllBytes(path));

    public Stream ImportExif(Stream data)
    {
      var result = new MemoryStream();
      using (data)
        data.CopyTo(result);
      result.Position = 0;
      return result;
    }
  }
}
