/*
 * Registers the calculator plug-in under the ID "Calculator" for the desktop, IOS and LorreRa
 * sets. It maps the calculator workspace info to a factory that builds
 * CalculatorWorkspaceCellViewModel and attaches a CalculatorCommandHandler.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Calculator.WorkspaceCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
    public class CalculatorPlugInDefinition : PlugInDefinitionBase<CalculatorPlugIn> {
        public override string ID => "Calculator";

        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.LorreRa;

        public CalculatorPlugInDefinition() {
            RegisterWorkspace(CalculatorWorkspaceInfo.Instance,
                              (plugIn, parameters) => new CalculatorWorkspaceCellViewModel(plugIn, parameters));
            CommandHandler = new CalculatorCommandHandler(this);
        }

        /// <summary>
        /// The state is cast to CalculatorPlugInState, so passing any other state type throws
        /// InvalidCastException.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState) =>
            new CalculatorPlugIn(this, gridViewer, (CalculatorPlugInState)plugInState);
    }
}
