/*
 * Moves between hotspot elements in a web page by giving the base cursor the attribute names,
 * highlight class and search script for hotspots. Each move focuses the new element in the
 * browser. Helpers let callers jump to a given element, or to the first hotspot inside an element.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.HotSpots
{
    internal class HotSpotCursor : ElementCursorBase
    {
        public HotSpotCursor(IWebBrowserControl webBrowser)
            : base(webBrowser)
        {
        }

        protected override string ElementDataAttributeName
        {
            get { return "sensory-hotspot"; }
        }

        protected override string CurrentElementDataAttributeName
        {
            get { return "sensory-current-hotspot"; }
        }

        protected override string HighlightCssClass
        {
            get { return "grid-highlight-hotspot"; }
        }

        /// <summary>
        /// Node type 1 is the DOM element node type.
        /// </summary>
        protected override int? NodeType { get; } = 1;

        protected override Task<FindElementResult> FindElementAsync(IWebBrowserFrame startFrame, string getNodesFunc, string predicate, CursorDirection direction)
        {
            // Wraps the caller's predicate so that a node must also pass the page's hotspot test.
            return startFrame.EvaluateJavaScriptAsync<FindElementResult>($"window._grid_cursors_findElement({getNodesFunc}, x => x._grid_isHotSpot() && ({predicate})(x))");
        }

        public async Task MoveToFirstInChunkAsync(HtmlElementReference element)
        {
            if (element == null)
                return;

            // A null result leaves the cursor where it is.
            var elementID = await Browser.ExecuteElementFunctionAsync<string>(element, "_grid_getFirstHotSpot()");
            if (elementID != null)
            {
                var firstElement = new HtmlElementReference(element.FrameIdentifier, elementID);
                await UpdateCurrentAsync(firstElement);
            }
        }

        protected override async Task OnCurrentChangedAsync(HtmlElementReference element)
        {
            if (element == null)
                return; // return on null so we still have the correct (i.e. the last) element highlighted on focus loss

            await Browser.FocusElementAsync(element);
        }

        public async Task MoveToAsync(HtmlElementReference element)
        {
            if (element != null)
                await UpdateCurrentAsync(element);
        }
    }
}
