/*
 * Declares the NoWorkspace plug-in for all plug-in sets and attaches its speaking command handler
 * in the constructor. It creates a NoWorkspacePlugin for each grid viewer without using the given
 * plug-in state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.NoWorkspace
{
    public class NoWorkspacePlugInDefinition : PlugInDefinitionBase<NoWorkspacePlugin>
    {
        public NoWorkspacePlugInDefinition()
        {
            CommandHandler = new NoWorkspaceCommandHandler(this);
        }

        public override string ID => PlugInId;

        /// <summary>
        /// This is a public constant, so the ID can be referred to without an instance. ID returns
        /// this same value.
        /// </summary>
        public const string PlugInId = "NoWorkspace";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new NoWorkspacePlugin(this, gridViewer);
        }

        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.All;
    }
}
