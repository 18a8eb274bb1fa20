/*
 * Declares the navigation plug-in under the ID "Navigation" for every plug-in set and builds its
 * command handler once per definition. It creates a NavigationPlugIn for each grid viewer and
 * ignores the supplied plug-in state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation
{
    public class NavigationPlugInDefinition : PlugInDefinitionBase<NavigationPlugIn>
    {
        public NavigationPlugInDefinition()
        {
            CommandHandler = new NavigationCommandHandler(this);
        }

        public override string ID => _id;

        private const string _id = "Navigation";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new NavigationPlugIn(this, gridViewer);
        }

        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.All;
    }
}
