/*
 * Word-level cursor over a web page, built on ElementCursorBase like ChunkCursor but with word
 * attribute names, a word CSS class and a page helper that finds words. Moving forwards starts
 * from the element after the start element, while moving backward starts from the start element
 * itself.
 */
using FormsEyeGaze;
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.Speaking
{
	class WordCursor : ElementCursorBase
	{
		/// <summary>
		/// Left null here, whereas ChunkCursor sets it to 1.
		/// </summary>
		protected override int? NodeType { get; }

		protected override string ElementDataAttributeName => "grid-word";

		protected override string CurrentElementDataAttributeName => "grid-current-word";

		protected override string HighlightCssClass => "grid-highlight-word";

		public WordCursor(IWebBrowserControl browser)
			: base(browser)
		{
		}

		protected override async Task<HtmlElementReference> GetStartElementAsync(HtmlElementReference startElement,
			CursorDirection direction)
		{
			switch (direction)
			{
				case CursorDirection.Forwards:
					var frame = Browser.GetFrameById(startElement.FrameIdentifier);
					// Takes only the first result of the start element's next-node generator, or
					// null if there is none. It then resolves that result with the same node
					// function and with node type 1, ELEMENT_NODE.
					var result = await frame.EvaluateJavaScriptAsync<FindElementResult>(
					$@"
                    (function () {{
                        var element = document._grid_getElementById('{startElement.ElementID}');
                        for (var nodeResult of element._grid_getNextNodes(Node.ELEMENT_NODE, true)) {{
                            return nodeResult.toJSON();
                        }}
                        return null;
                    }})()");
					return await HandleFindElementResultAsync(result, frame, "_grid_getNextNodes", 1, direction);  // ELEMENT_NODE

				case CursorDirection.Backward:
					return startElement;

				default:
					throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
			}
		}

		protected override Task<FindElementResult> FindElementAsync(IWebBrowserFrame startFrame,
			string getNodesFunc, string predicate, CursorDirection direction)
		{
			// The direction enum is passed to the page helper by its name.
			return startFrame.EvaluateJavaScriptAsync<FindElementResult>(
				$"window._grid_cursors_findWord({getNodesFunc}, {predicate}, '{direction}')");
		}

		/// <summary>
		/// Clears the current word by making no element current.
		/// </summary>
		public Task ResetAsync()
		{
			return UpdateCurrentAsync(null);
		}
	}
}
