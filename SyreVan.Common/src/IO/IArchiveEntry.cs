using System.IO;

namespace SyreVan.IO
{
    /// <summary>A file in an archive folder: a zip entry, a file on disk, an entry in memory.</summary>
    public interface IArchiveEntry
    {
        /// <summary>The file's name.</summary>
        string Name { get; }

        /// <summary>The file's path within its archive (or on disk).</summary>
        string FullName { get; }

        /// <summary>The file's content, decrypted where the archive is encrypted.</summary>
        Stream Read();

        void Delete(bool moveToRecyclebin = false);
    }
}
