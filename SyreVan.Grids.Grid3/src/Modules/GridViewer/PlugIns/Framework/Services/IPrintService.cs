/*
 * Starts a print job from a workspace plug-in, grid set and selected grid, with an optional
 * workspace flag.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;

public interface IPrintService
{
	void BeginPrint(Workspace.WorkspacePlugIn workspacePlugIn, GridSetViewModel gridSetViewModel, GridViewModel selectedGrid, bool? printWorkspace);
}
