/*
 * Exposes an IArchiveFolder together with an enumeration of IStorageSaveable items.
 */
using SyreVan.IO;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Common
{
    public interface IStorageContainer
    {
        IArchiveFolder ArchiveFolder { get; }
        IEnumerable<IStorageSaveable> GetFiles();
    }
}
