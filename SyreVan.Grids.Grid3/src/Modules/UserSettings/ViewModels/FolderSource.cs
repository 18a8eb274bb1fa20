/*
 * Two folder kinds: Recordings is 0 and the default, and Temp is 1.
 */
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
  public enum FolderSource
  {
    Recordings,
    Temp
  }
}
