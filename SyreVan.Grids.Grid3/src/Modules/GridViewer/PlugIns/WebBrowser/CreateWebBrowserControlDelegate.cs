/*
 * Factory signature for an IWebBrowserControl. It takes grid scripts, a private-browsing flag, a
 * background colour, a script message handler and an initialization callback.
 */
using System;
using System.Collections.Generic;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public delegate IWebBrowserControl CreateWebBrowserControlDelegate(
    IEnumerable<WebBrowserScript> gridScripts,
    bool privateBrowsing,
    Color backgroundColor,
    ScriptMessageHandler scriptMessageHandler,
    Action onInitializedBrowserCallback);
}
