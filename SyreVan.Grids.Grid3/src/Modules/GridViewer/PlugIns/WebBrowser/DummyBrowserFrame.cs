/*
 * Implements IWebBrowserFrame with no frame behind it: the name is empty, focus is always false,
 * and every script call returns a failed JsonResponse after logging a warning.
 */
using System.Threading.Tasks;
using Chromium;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class DummyBrowserFrame : IWebBrowserFrame
    {
        public string Name { get; } = string.Empty;

        public void Dispose()
        {
        }

        /// <summary>
        /// Never assigned, so Identifier is always 0 and ParentFrame below is always null.
        /// </summary>
        public ulong Identifier { get; }

        public IWebBrowserFrame ParentFrame { get; }

        public Task<bool> GetIsFocusedAsync()
        {
            return Task.FromResult(false);
        }

        public Task<JsonResponse> ExecuteJavaScriptAsync(string script)
        {
            Logger.Instance.Warn("Invoking ExecuteJavaScriptAsync on a DummyBrowserFrame");
            // Callers get a failed response with an empty result and message rather than an
            // exception.
            return Task.FromResult(new JsonResponse(false, "", ""));
        }
    }
}
