/*
 * Four screen directions, from Up at 0 to Right at 3; Up is the default.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public enum ScreenDirection
  {
    Up,
    Down,
    Left,
    Right
  }
}
