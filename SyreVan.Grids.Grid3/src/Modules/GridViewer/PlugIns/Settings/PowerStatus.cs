using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  /// <summary>
  /// Contains information about the current power status of the system.
  /// </summary>
  public struct PowerStatus
  {
    /// <summary>
    /// Indicates if the system is plugged in via its AC power source
    /// </summary>
    public bool IsPluggedIn;

    /// <summary>
    /// Battery specific flags.
    /// </summary>
    public BatteryFlag BatteryFlag;

    /// <summary>
    /// Percentage of full battery charge. A value of 255 indicates unknown status.
    /// </summary>
    public byte BatteryLifePercent;

    /// <summary>
    /// Details about the batteries associated with the system.
    /// </summary>
    public IEnumerable<BatteryInfo> Batteries;
  }
}
