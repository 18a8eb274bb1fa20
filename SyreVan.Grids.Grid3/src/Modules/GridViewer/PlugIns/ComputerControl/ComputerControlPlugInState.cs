using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl.ViewModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

/// <summary>
/// State information for Computer Control plugin.
/// </summary>
/// <remarks>
/// This is serialized in the layout information.
/// As of 3.97b, no state is being preserved between runs of Grid3.
/// These objects are ephemeral and only last as long as the Grid is open.
/// </remarks>
public class ComputerControlPlugInState : WorkspacePlugInState<ComputerControlPlugIn>
{
    // Currently there is no persistent state needed by Computer Control
}
