/*
 * Cell view model listing battery states. The list is rebuilt from the power monitor on every read
 * of Batteries and is announced again whenever the base class reports a power status change.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

public class PowerImageContentViewModel : BatteryContentViewModelBase
{
    public PowerImageContentViewModel(CaptionAndImageCellContent captionAndImageContent) : base(captionAndImageContent)
    {
    }

    public IEnumerable<BatteryViewModel> Batteries
    {
        get
        {
            var status = _powerMonitor?.GetPowerStatus() ?? new PowerStatus();
            var batteries = status.Batteries?.Select(info => new BatteryViewModel(info.BatteryLifePercent, info.BatteryFlag, status.IsPluggedIn)) ?? Enumerable.Empty<BatteryViewModel>();

            // With no monitor or no per-battery entries, a single entry built from the overall
            // status is returned, so the list is never empty.
            return batteries.Any() ? batteries : [new BatteryViewModel(status.BatteryLifePercent, status.BatteryFlag, status.IsPluggedIn)];
        }
    }

    protected override void OnPowerStatusChanged() => NotifyOfPropertyChange(nameof(Batteries));
}
