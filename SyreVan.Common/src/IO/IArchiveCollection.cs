using System.Collections.Generic;

namespace SyreVan.IO
{
    /// <summary>A set of archives by name, e.g. the grid set files or symbol libraries of a folder.</summary>
    public interface IArchiveCollection
    {
        IEnumerable<string> GetNames();

        /// <summary>The archive of that name, or null when there is none.</summary>
        IArchiveFolder OpenArchive(string name, ArchiveMode archiveMode = ArchiveMode.AutoDetect);

        IArchiveFolder CreateArchive(string name);

        void DeleteArchive(string name, bool moveToRecyclebin = false);
    }
}
