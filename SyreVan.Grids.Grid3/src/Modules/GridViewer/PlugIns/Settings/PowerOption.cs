namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  /// <summary>Specifies the power management status of the system.</summary>
  public enum PowerOption
  {
    /// <summary>
    /// Unknown
    /// </summary>
    Unknown,
    /// <summary>
    /// Saves energy by minimizing the brightness of the display.
    /// </summary>
    EnergySaving,
    /// <summary>
    /// Automatically balances performance with energy consumption.
    /// </summary>
    Balanced,
    /// <summary>
    /// Optimizes system performance.
    /// </summary>
    Performance,
  }
}
