/*
 * Holds one clock plug-in per grid viewer, caching at construction the digital clock format for
 * the grid set's culture, which the speak-time command later reads.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock
{
    public class ClockPlugIn : PlugInBase
    {
        internal string DateTimeFormat { get; private set; }
        
        public ClockPlugIn(ClockPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
        {
            DateTimeFormat = PlugInExtensions.GetDigitalClockFormatString(gridViewer.GridSet.CultureInfo);
        }
    }
}
