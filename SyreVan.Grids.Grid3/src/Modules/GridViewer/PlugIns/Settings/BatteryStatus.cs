/*
 * Three battery states; NotDetected is 0 and therefore the default value.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  public enum BatteryStatus
  {
    NotDetected,
    Discharing,
    Charging
  }
}
