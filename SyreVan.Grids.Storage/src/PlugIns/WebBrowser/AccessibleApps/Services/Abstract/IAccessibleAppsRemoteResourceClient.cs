/*
 * Declares a client that lists remote resources as a string-to-string map and fetches one
 * S3Resource by key, both asynchronously. It also exposes a read-only testing-mode flag.
 */
using SyreVan.Grids.Storage.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract
{
    #region Interfaces

    public interface IAccessibleAppsRemoteResourceClient
    {
        #region Properties

        bool IsTestingMode { get; }

        #endregion Properties

        #region Methods

        Task<IReadOnlyDictionary<string, string>> ListResources();

        Task<S3Resource> GetResource(string key);

        #endregion Methods
    }

    #endregion Interfaces
}
