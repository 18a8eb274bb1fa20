using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  /// <summary>
  /// Represents the battery charge status of a battery in the system. 
  /// </summary>
  [Flags]
  public enum BatteryFlag : byte
  {
    /// <summary>
    /// Not applicable.
    /// </summary>
    None = 0,
    /// <summary>
    /// High
    /// </summary>
    High = 1,
    /// <summary>
    /// Low
    /// </summary>
    Low = 2,
    /// <summary>
    /// Critical
    /// </summary>
    Critical = 4,
    /// <summary>
    /// Charging
    /// </summary>
    Charging = 8,
    /// <summary>
    /// The system has no system battery.
    /// </summary>
    NoSystemBattery = 128,//0x80
    /// <summary>
    /// Unknown status.
    /// </summary>
    Unknown = 255,//0xFF
  }
}
