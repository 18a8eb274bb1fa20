/*
 * Receives DOM event calls from page scripts and forwards each one to the owning
 * WebBrowserContainer, converting frame ids from double to ulong. The asynchronous container
 * handlers are not awaited, and their faults are only logged. A click can arrive either as an
 * HtmlElementReference or as JSON, which is first deserialized into one.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public sealed class ScriptMessageHandler
    {
        private readonly WebBrowserContainer _container;

        internal ScriptMessageHandler(WebBrowserContainer container)
        {
            _container = container;
        }

        public void OnDomContentLoaded(double frameId)
        {
            // Script numbers arrive as double, and the cast to ulong drops any fraction.
            CatchAndLogException(_container.OnDomContentLoaded((ulong) frameId));
        }

        public void OnLoad(double frameId)
        {
            CatchAndLogException(_container.OnLoad((ulong) frameId));
        }

        public void OnDocumentMutated(string _)
        {
            // Mutations are forwarded synchronously, and the string argument is ignored.
            _container.OnDocumentMutated();
        }

        public void OnDomClick(HtmlElementReference clickedElement)
        {
            CatchAndLogException(_container.OnDomClick(clickedElement));
        }

        public void OnDomClick(string clickedElementJson)
        {
            var clickedElement = JsonConvert.DeserializeObject<HtmlElementReference>(clickedElementJson);

            CatchAndLogException(_container.OnDomClick(clickedElement));
        }

        private static void CatchAndLogException(Task task)
        {
            // Only faulted tasks reach the logger, while completed or cancelled tasks pass
            // silently. The caller never waits for the task to finish.
            task.ContinueWith(resultTask =>
            {
                Logger.Instance.Error(resultTask.Exception, "Error in ScriptMessageHandler");
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
