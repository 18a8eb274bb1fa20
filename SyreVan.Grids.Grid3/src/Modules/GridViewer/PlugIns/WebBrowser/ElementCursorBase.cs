/*
 * Moves a highlighted "current element" cursor through a web page, including its frames, by
 * running the page's own helper functions through the browser control. MoveAsync chooses a
 * starting element and passes it to UpdateCurrentAsync, which asks the subclass's FindElementAsync
 * for the next or previous visible node. HandleFindElementResultAsync then follows any hop up into
 * a parent frame or down into a child frame, searching again from there. When a forward or
 * backward search finds nothing, it wraps around to the start or end of the document. The chosen
 * element is stored in the browser's memo under CurrentElementDataAttributeName, which GetCurrent
 * reads back, and the highlight moves from the old element to the new one.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
	public abstract class ElementCursorBase
	{
		/// <summary>
		/// The subclass search returns this object. ResultType is read by enum name through
		/// StringEnumConverter. For an IterateDownIntoFrame result, Element holds a frame
		/// identifier written as decimal digits; otherwise it holds an element id.
		/// </summary>
		public sealed class FindElementResult
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public FindElementResultType ResultType { get; set; }
			public string Element { get; set; }
		}
		public enum FindElementResultType
		{
			Element,
			IterateUpIntoParent,
			IterateDownIntoFrame
		}

		public const int ElementNode = 1;

		private readonly IWebBrowserControl _webBrowser;

		protected IWebBrowserControl Browser => this._webBrowser;

		/// <summary>
		/// Passed as the first argument of the node helper, or as JavaScript null when not set.
		/// </summary>
		protected abstract int? NodeType { get; }

		protected abstract string ElementDataAttributeName { get; }

		/// <summary>
		/// The key under which the current element is memoized; GetCurrent reads the same key.
		/// </summary>
		protected abstract string CurrentElementDataAttributeName { get; }

		/// <summary>
		/// Class that HighlightManager removes from the old element and adds to the new one.
		/// </summary>
		protected abstract string HighlightCssClass { get; }

		protected ElementCursorBase(IWebBrowserControl webBrowser)
		{
			this._webBrowser = webBrowser;
		}

		public async Task MoveAsync(CursorDirection direction, HtmlElementReference container = null)
		{
			// A page without a body has nothing to move through, so the cursor is left as it is.
			if (!await this._webBrowser.EvaluateJavaScriptAsync<bool>("document.body !== null"))
			{
				return;
			}

			switch (direction)
			{
				case CursorDirection.Start:
				case CursorDirection.End:
					// Clears the cursor first, which also removes the old highlight, so a Start or
					// End move never begins from the previous element.
					await UpdateCurrentAsync(element: null);

					await this.UpdateCurrentAsync(container ?? (await this.GetBodyElementReferenceAsync()), 
						direction == CursorDirection.Start ? CursorDirection.Forwards : CursorDirection.Backward);
					return;
			}

			// With no current element, the move starts from the container or from the body in the
			// requested direction.
			var current = await this.GetCurrent();
			if (current == null)
			{
				await this.UpdateCurrentAsync(container ?? await GetBodyElementReferenceAsync(), direction);
				return;
			}

			await this.UpdateCurrentAsync(current, direction);
		}

		/// <summary>
		/// The body is given an id so that later lookups by id can find it.
		/// </summary>
		private async Task<HtmlElementReference> GetBodyElementReferenceAsync()
		{
			return await this._webBrowser.GetElementReferenceAsync("document.body._grid_ensureId()");
		}

	protected abstract Task<FindElementResult> FindElementAsync(IWebBrowserFrame startFrame, string getNodesFunc, string predicate, CursorDirection direction);

		/// <summary>
		/// A null start leaves the cursor unchanged.
		/// </summary>
		private async Task UpdateCurrentAsync(HtmlElementReference startElement, CursorDirection direction)
		{
			if (startElement == null)
			{
				return;
			}

			startElement = await this.GetStartElementAsync(startElement, direction);

			HtmlElementReference resultRef;
      
			if (direction == CursorDirection.Forwards || direction == CursorDirection.ForwardsToHeading)
      {
				// Forward searches include child nodes, so the search descends into the start
				// element.
				resultRef = await this.FindElementAsync(startElement, "_grid_getNextNodes", NodeType, true, direction);
				if (resultRef == null)
				{
					// Nothing found forwards, so the search wraps around to the top of the body.
					var bodyElement = await this.GetBodyElementReferenceAsync();
					resultRef = await this.FindElementAsync(bodyElement, "_grid_getNextNodes", NodeType, true, direction);
				}
      }
			else
			{
				resultRef = await this.FindElementAsync(startElement, "_grid_getPreviousNodes", NodeType, false, direction);
				if (resultRef == null)
				{
					// Nothing found backwards, so the search wraps to the document's last element;
					// the self-and-previous helper makes that element itself a candidate.
					var start = await this._webBrowser.GetElementReferenceAsync("document.body._grid_getLastElement()._grid_ensureId()");
					resultRef = await this.FindElementAsync(start, "_grid_getSelfAndPreviousNodes", NodeType, false, direction);
				}
			}

      // When even the wrapped search finds nothing, the current element stays as it was.
      if (resultRef == null)
      {
				return;
      }

			await this.UpdateCurrentAsync(resultRef);
		}

		/// <summary>
		/// Hook that lets a subclass move the start point before searching; by default the element
		/// passed in is used.
		/// </summary>
		protected virtual Task<HtmlElementReference> GetStartElementAsync(HtmlElementReference startElement,
			CursorDirection direction)
		{
			return Task.FromResult(startElement);
		}

		private async Task<HtmlElementReference> FindElementAsync(HtmlElementReference startElement,
			string getNodesFunc, int? nodeType, bool includeChildren, CursorDirection direction)
		{
			if (startElement == null) return null;

			var startFrame = this._webBrowser.GetFrameById(startElement.FrameIdentifier);

			// For example, element "e5", helper "_grid_getNextNodes", NodeType 1 and
			// includeChildren true give "document._grid_getElementById('e5')._grid_getNextNodes(1,
			// true)".
			var analyzer = $"document._grid_getElementById('{startElement.ElementID}')" +
			               $".{getNodesFunc}({(nodeType?.ToString() ?? "null")}, {includeChildren.ToString().ToLowerInvariant()})";

			// Only nodes whose _grid_isVisibleOnPage function returns true match; nodes without
			// that function are skipped.
			var result = await this.FindElementAsync(startFrame, analyzer, predicate: "el => typeof el._grid_isVisibleOnPage === 'function' ? el._grid_isVisibleOnPage() : false", direction);
			return await HandleFindElementResultAsync(result, startFrame, getNodesFunc, nodeType, direction);
		}

		protected async Task<HtmlElementReference> HandleFindElementResultAsync(FindElementResult result, IWebBrowserFrame currentFrame,
			string getNodesFunc, int? nodeType, CursorDirection direction)
		{
			if (result == null)
			{
				return null;
			}

			FindElementResultType resultType = result.ResultType;
			switch (resultType)
			{
				case FindElementResultType.Element:
					return new HtmlElementReference(currentFrame.Identifier, result.Element);

				case FindElementResultType.IterateUpIntoParent:
					// Finds the frame's host element in the parent frame by its
					// data-grid-frame-identifier attribute, then continues the search from that
					// element.
					var parentElement = await currentFrame.ParentFrame.GetElementReferenceAsync($"document.querySelector('[data-grid-frame-identifier=\"{currentFrame.Identifier}\"]')._grid_ensureId()");

					// Backward searches switch to the plain previous-nodes helper, replacing any
					// self-and-previous helper passed down from entering a frame; forward searches
					// keep the helper they were given.
					switch (direction)
					{
						case CursorDirection.Backward:
						case CursorDirection.BackwardToHeading:
							getNodesFunc = "_grid_getPreviousNodes";
							break;
					}

					// includeChildren is false here, so the search does not go back into the frame
					// it just left.
					return await this.FindElementAsync(parentElement, getNodesFunc, nodeType, false, direction);

				case FindElementResultType.IterateDownIntoFrame:
					// Throws FormatException if Element is not numeric.
					var frameIdentifier = Convert.ToUInt64(result.Element);
					var frame = this._webBrowser.GetFrameById(frameIdentifier);
					// An unknown frame ends the search with no result.
					if (frame == null)
					{
						return null;
					}

					string newCurrent;
					switch (direction)
					{
						case CursorDirection.Forwards:
						case CursorDirection.ForwardsToHeading:
							newCurrent = "document.body._grid_ensureId()";
							break;
						case CursorDirection.Backward:
						case CursorDirection.BackwardToHeading:
							newCurrent = "document.body._grid_getLastElement()._grid_ensureId()";
							getNodesFunc = "_grid_getSelfAndPreviousNodes";
							break;
						default:
							// Start and End never get here, because MoveAsync turns them into
							// Forwards or Backward.
							throw new InvalidOperationException();
					}

					var newStartElement = await frame.GetElementReferenceAsync(newCurrent);
					return await this.FindElementAsync(newStartElement, getNodesFunc, nodeType, true, direction);

				default:
					throw new InvalidOperationException();
			}
		}
    
    protected async Task UpdateCurrentAsync(HtmlElementReference element)
    {
	    if (element != null)
	    {
		    await this._webBrowser.ExecuteElementFunctionAsync(element, $"_grid_ensureDataAttribute('{this.ElementDataAttributeName}')");
	    }

		// Read before the memo is overwritten; it is the element that loses its highlight.
		var currentElement = await GetCurrent();

		await this._webBrowser.SetMemoizedElementAsync(this.CurrentElementDataAttributeName, element);

		// Subclasses react here after the new element is stored, and before the highlight moves.
		await OnCurrentChangedAsync(element);

		await HighlightManager.HighlightElementAsync(this._webBrowser, currentElement, element, this.HighlightCssClass);
		}

		protected virtual Task OnCurrentChangedAsync(HtmlElementReference element)
    {
	    return Task.CompletedTask;
    }

    /// <summary>
    /// Returns the memoized current element, which is null after the cursor has been cleared.
    /// </summary>
    public Task<HtmlElementReference> GetCurrent()
    {
			return this._webBrowser.GetMemoizedElementAsync(this.CurrentElementDataAttributeName);
    }
	}
}
