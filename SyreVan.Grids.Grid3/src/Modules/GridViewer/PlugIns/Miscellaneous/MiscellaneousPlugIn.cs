/*
 * Plug-in instance for the command-execution commands. It adds no behaviour beyond passing its
 * definition and grid viewer to the base.
 */
using PlugIn = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.PlugInBase;
using GridViewer=SyreVan.Grids.Grid3.Modules.GridViewer.GridViewer;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous;

public class MiscellaneousPlugIn : PlugIn
{
	public MiscellaneousPlugIn(MiscellaneousPlugInDefinition definition, GridViewer gridViewer)
		: base(definition, gridViewer)
	{
	}
}
