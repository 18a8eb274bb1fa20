/*
 * Values are 1, 2 and 4; no member is 0, which is the default.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public enum SecurityState
  {
    Broken = 1,
    Secure = 2,
    Insecure = 4
  }
}
