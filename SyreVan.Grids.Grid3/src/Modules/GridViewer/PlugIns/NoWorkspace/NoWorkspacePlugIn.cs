/*
 * A workspace plug-in with no state of its own. It reports that the second screen can be used,
 * which the command handler passes along when speaking. It returns null when the workspace
 * framework asks it to create its plug-in state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Speech;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.NoWorkspace
{
    public class NoWorkspacePlugin : WorkspacePlugIn
    {
        public NoWorkspacePlugin(IPlugInDefinition definition, IGridViewer gridViewer) : base(definition, gridViewer)
        {
        }

        public override bool CanUseSecondScreen => true;

        protected override IWorkspacePlugInState CreatePlugInState()
        {
            return null;
        }
    }
}
