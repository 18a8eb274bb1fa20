/*
 * Declares the service that supplies the accessible-apps grid sets and the JavaScript resources
 * selected by a given Uri.
 */
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract
{
    #region Interfaces

    public interface IAccessibleAppsService
    {
        #region Methods

        IReadOnlyCollection<AccessibleAppsGridSet> GetCommandResources();

        IEnumerable<JavaScriptResource> GetJavaScriptResources(Uri uri);

        #endregion Methods
    }

    #endregion Interfaces
}
