/*
 * Two overloads accept a path or a Stream and return a Stream.
 */
using System.IO;

namespace SyreVan.Grids.Storage
{
    public interface IExifImporter
    {
        Stream ImportExif(string path);

        Stream ImportExif(Stream data);
    }

}
