/*
 * A disposable control whose single operation runs a JavaScript string and returns an awaitable
 * Task.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser
{
  public interface IOfflineWebBrowserControl : IDisposable
  {
    Task ExecuteJavaScript(string script);
  }
}
