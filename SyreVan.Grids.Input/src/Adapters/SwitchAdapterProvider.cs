/*
 * Supplies the list of switch adapter descriptions. The list is built lazily on the first read of
 * All and cached, so later reads return the same instances.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Input.Adapters;

public class SwitchAdapterProvider : ISwitchAdapterProvider
{
    public SwitchAdapterProvider(ILakeHardwareService lakeHardwareService = null)
    {
        _lakeHardwareService = lakeHardwareService;
    }

    public IEnumerable<SwitchAdapter> All => _switchAdapters ??= CreateSwitchAdapters().ToList();

    private IEnumerable<SwitchAdapter> CreateSwitchAdapters()
    {
        yield return new SwitchAdapter(SwitchAdapterType.None, 0, false);
        yield return new SwitchAdapter(SwitchAdapterType.EyeGaze, 16, true);
        yield return new SwitchAdapter(SwitchAdapterType.ThreeFiftyDegrees, 8, true);
        yield return new SwitchAdapter(SwitchAdapterType.TouchScreenTap, 3, false);
        yield return new SwitchAdapter(SwitchAdapterType.TouchScreenHold, 1, false);
        yield return new SwitchAdapter(SwitchAdapterType.TouchPadTap, 8, false);
        // Added only when a hardware service was injected and it reports the hardware available.
        // Because the list is cached, this is checked once, at the first read of All.
        if (_lakeHardwareService?.IsLakeHardwareAvailable ?? false)
            yield return new SwitchAdapter(SwitchAdapterType.IntegratedScanTablet, 2, false);
    }

    private readonly ILakeHardwareService _lakeHardwareService;
    private IEnumerable<SwitchAdapter> _switchAdapters;
}
