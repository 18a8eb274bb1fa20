/*
 * Declares one method that computes a hash string for an archive entry.
 */
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Services
{
    public interface IDropboxHasher
    {
        #region Methods

        string ComputeHash(IArchiveEntry entry);

        #endregion Methods
    }
}
