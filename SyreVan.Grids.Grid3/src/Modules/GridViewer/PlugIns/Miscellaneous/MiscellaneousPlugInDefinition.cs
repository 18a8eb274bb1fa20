/*
 * Defines the plug-in with ID "CommandExecution". CreatePlugIn returns a fresh MiscellaneousPlugIn
 * for each grid viewer and ignores the saved plug-in state.
 */
using PlugInDefinition = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.PlugInDefinitionBase<
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous.MiscellaneousPlugIn>;
using IPlugIn = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.IPlugIn;
using GridViewer=SyreVan.Grids.Grid3.Modules.GridViewer.GridViewer;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous;

public class MiscellaneousPlugInDefinition : PlugInDefinition
{
	public MiscellaneousPlugInDefinition()
	{
		// One handler instance serves both the normal and the explorer contexts, so repeat and
		// wait behave the same in each.
		CommandHandler =
			ExplorerCommandHandler =
				new MiscellaneousCommandHandler(this);
	}

	public override string ID
	{
		get { return "CommandExecution"; }
	}

	public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
	{
		return new MiscellaneousPlugIn(this, gridViewer);
	}
}
