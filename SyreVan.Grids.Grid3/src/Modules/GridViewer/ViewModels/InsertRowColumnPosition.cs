/*
 * Before is 0 and After is 1, relative to a reference row or column.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
  public enum InsertRowColumnPosition
  {
    Before,
    After
  }
}
