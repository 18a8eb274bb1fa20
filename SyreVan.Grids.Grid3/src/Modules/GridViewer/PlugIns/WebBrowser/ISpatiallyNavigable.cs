/*
 * An element with text and an integer rectangle for its bounds.
 */
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public interface ISpatiallyNavigable
  {
    string Text { get; }
    Int32Rect Bounds { get; }
  }
}
