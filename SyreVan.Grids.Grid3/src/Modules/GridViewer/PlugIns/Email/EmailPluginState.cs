/*
 * Holds the email plug-in's symbol-workspace state through the generic base class.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
	public class EmailPluginState : SymbolWorkspacePlugInState<EmailPlugIn, SymbolWorkspaceCore> { }
}
