/*
 * One browser frame. The focus check and script execution are asynchronous, and ParentFrame links
 * let code walk up the frame chain.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public interface IWebBrowserFrame
  {
    Task<bool>         GetIsFocusedAsync();
    Task<JsonResponse> ExecuteJavaScriptAsync(string script);

    ulong             Identifier { get; }
    string            Name { get; }
    IWebBrowserFrame  ParentFrame { get; }
  }
}
