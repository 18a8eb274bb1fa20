/*
 * Saves and restores the browser's URL and page title: OnCopyFrom reads them from the plug-in and
 * OnApplyTo writes them back.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.PageSettingsPlugInStates;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class WebBrowserPlugInState :
        WorkspacePlugInState<WebBrowserPlugIn>

    {
        string _currentUrl;
        string _pageTitle;

        protected override void OnCopyFrom(WebBrowserPlugIn plugIn)
        {
            _currentUrl = plugIn.Url;
            _pageTitle = plugIn.PageTitle;
        }

        protected override void OnApplyTo(WebBrowserPlugIn plugIn)
        {
            // If nothing was copied, both values are set to null.
            plugIn.Url = _currentUrl;
            plugIn.PageTitle = _pageTitle;
        }
    }
}
