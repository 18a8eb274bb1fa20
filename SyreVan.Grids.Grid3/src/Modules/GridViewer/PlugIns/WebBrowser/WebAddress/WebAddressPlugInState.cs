/*
 * Workspace state type for the address bar. It adds nothing to the base, and the plug-in creates
 * it for its saved state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.PageSettingsPlugInStates;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress
{
    public class WebAddressPlugInState :
        WorkspacePlugInState<WebAddressPlugIn>
    {
    }
}
