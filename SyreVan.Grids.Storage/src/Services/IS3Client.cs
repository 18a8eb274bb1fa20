/*
 * Declares one asynchronous method that fetches an S3Resource by its string key.
 */
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage.Services
{
    public interface IS3Client
    {
        #region Methods

        Task<S3Resource> GetResource(string key);

        #endregion Methods
    }
}
