/*
 * Members are 0 to 5; the two trailing aliases share values 2 and 3.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public enum CursorDirection
  {
    Forwards,
    Backward,
    ForwardsToHeading,
    BackwardToHeading,
    Start,
    End,
    ForwardsToHeading1 = ForwardsToHeading, ForwardsToHeading2 = BackwardToHeading
  }
}
