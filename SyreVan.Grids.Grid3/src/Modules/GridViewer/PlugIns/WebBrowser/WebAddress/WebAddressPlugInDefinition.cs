/*
 * Declares the WebAddress plug-in: its address-bar workspace, its command handler, its ID and the
 * platforms it runs on, and it creates plug-in instances from saved state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress
{
    public class WebAddressPlugInDefinition :
        PlugInDefinitionBase<WebAddressPlugIn>
    {
        public WebAddressPlugInDefinition()
        {
            // The workspace view model gets a null core when no plug-in instance is given.
            RegisterWorkspace(
                AddressBarWorkspaceInfo.Instance,
                (plugIn, parameters) =>
                    new SymbolWorkspaceCellViewModel(
                        AddressBarWorkspaceInfo.Instance,
                        plugIn?.Core,
                        parameters));

            CommandHandler = new WebAddressCommandHandler(this);
        }

        /// <summary>
        /// Must be unique.
        /// </summary>
        public override string ID
        {
            get { return "WebAddress"; }
        }

        /// <param name="gridViewer">This may be null in cases where the plug-in is created to be used as a PlugInCellContentSource</param>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // A state of another type throws an InvalidCastException. A null state casts to null,
            // and the plug-in then skips applying it.
            return new WebAddressPlugIn(this, gridViewer, (WebAddressPlugInState)plugInState);
        }

        public override EnabledPlugInSet AvailablePlugInSet
        {
	        // Offered on desktop and iOS only.
	        get { return EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS; }
        }
    }
}
