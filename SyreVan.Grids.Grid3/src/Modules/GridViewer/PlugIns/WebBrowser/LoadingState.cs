/*
 * Page loading stages in order: Started is 0, DomContentLoaded is 1 and Finished is 2.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public enum LoadingState
  {
    Started,
    DomContentLoaded,
    Finished
  }
}
