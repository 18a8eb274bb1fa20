/*
 * Explicit values 0 to 3; Disconnected is 0, the default for unset fields.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
  public enum PhoneLineState
  {
    Disconnected = 0,
    OnHook = 1,
    OffHook = 2,
    Ringing = 3,
  }
}
