/*
 * Plug-in for auto content that adds nothing beyond PlugInBase and is built from its definition
 * and the grid viewer.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class AutoContentPlugIn : PlugInBase
    {
        public AutoContentPlugIn(IPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
        {
        }
    }
}
