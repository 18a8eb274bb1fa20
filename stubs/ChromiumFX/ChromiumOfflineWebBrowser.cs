/*
 * Stand-in for the offline browser control the program's view makes over ChromiumFX for pages kept on
 * this computer (the whiteboard): it loads the page from its file address and runs the scripts it is
 * given in it; each script is kept, run or not (a page that is not there runs nothing).
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser;

namespace Chromium
{
    public sealed class ChromiumOfflineWebBrowser : IOfflineWebBrowserControl
    {
        private readonly BrowserPage _page = new BrowserPage();
        private readonly Task _loaded;

        public ChromiumOfflineWebBrowser(Uri page)
        {
            _loaded = _page.LoadAsync(page.ToString());
        }

        public List<string> Scripts { get; } = new List<string>();

        /// <summary>The page the scripts run in.</summary>
        public BrowserPage Page => _page;

        public async Task ExecuteJavaScript(string script)
        {
            lock (Scripts)
                Scripts.Add(script);
            try
            {
                await _loaded;
                _page.Execute(script);
            }
            catch (Exception e)
            {
                SyreVan.Logger.Instance.Warn($"Whiteboard script '{script}' failed - {e.Message}");
            }
        }

        public void Dispose() => _page.Dispose();
    }
}
