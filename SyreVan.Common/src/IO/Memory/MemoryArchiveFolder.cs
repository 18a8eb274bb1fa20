using System.IO;
using SyreVan.IO.Compression;

namespace SyreVan.IO.Memory
{
    /// <summary>An archive held in memory, read and written, e.g. a grid set not yet saved.</summary>
    public class MemoryArchiveFolder : CompressedArchiveFolder
    {
        public MemoryArchiveFolder(string name = null, IContentEncrypter contentEncrypter = null)
            : base(name, new MemoryStream(), ArchiveMode.Update, false, contentEncrypter)
        {
        }
    }
}
