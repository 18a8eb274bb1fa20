namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  /// <summary>
  /// Specifies the AC power status of the system.
  /// </summary>
  public enum ACLineStatus : byte
  {
    /// <summary>
    /// The system is running on battery power.
    /// </summary>
    Offline,
    /// <summary>
    /// The system is running on AC power.
    /// </summary>
    Online,
    /// <summary>
    /// The power status of the system is unknown.
    /// </summary>
    Unknown = 255,//0xFF
  }
}
