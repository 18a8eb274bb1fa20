/*
 * None is 0 and the default; Explorer, Viewer and Editor follow.
 */
namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
  public enum ActiveViewType
  {
    None,
    Explorer,
    Viewer,
    Editor
  };
}
