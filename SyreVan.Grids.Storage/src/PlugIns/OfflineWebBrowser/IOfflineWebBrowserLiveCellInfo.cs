/*
 * Describes a live cell for the offline web browser by its entry point, cache folder name and
 * query parameters, all read-only.
 */
namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser
{
    #region Interfaces

    public interface IOfflineWebBrowserLiveCellInfo
    {
        #region Properties

        string EntryPoint { get; }

        string CacheFolderName { get; }

        string[] QueryParameters { get; }

        #endregion Properties
    }

    #endregion Interfaces
}
