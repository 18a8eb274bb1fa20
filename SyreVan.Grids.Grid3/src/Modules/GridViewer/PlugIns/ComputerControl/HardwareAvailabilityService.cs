/*
 * Stand-in for the operating system's tablet mode, in which the computer's windows fill the screen and
 * can't be moved or sized. This computer has no tablet mode, so it is never in it.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

public class HardwareAvailabilityService : IHardwareAvailabilityService
{
    public bool InTabletMode => false;
}
