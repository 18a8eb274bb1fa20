/*
 * Exposes two caches: the grid sets as a read-only collection, and the JavaScript resources as a
 * dictionary keyed by string.
 */
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.Services;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract
{
    #region Interfaces

    public interface IAccessibleAppsResourceCache
    {
        #region Methods

        IReadOnlyCollection<AccessibleAppsGridSet> GetJsonCache();

        /// <summary>
        /// The return type is a mutable ConcurrentDictionary, so callers can add or remove entries
        /// and may use it from several threads at once.
        /// </summary>
        ConcurrentDictionary<string, S3Resource> GetJavaScriptCache();
        
        #endregion Methods
    }

    #endregion Interfaces
}
