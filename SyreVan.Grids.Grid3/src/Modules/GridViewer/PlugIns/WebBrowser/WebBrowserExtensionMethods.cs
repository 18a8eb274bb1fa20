/*
 * Extension methods that run JavaScript in an embedded browser's frames and turn the replies into
 * .NET values. Each call goes through a frame's ExecuteJavaScriptAsync. A failed reply becomes a
 * JavaScriptExecutionException, and a result string is either returned raw or JSON-deserialized.
 * Element-level helpers resolve the frame from an HtmlElementReference. They then call page-side
 * functions whose names start with _grid_ on the element looked up by its ID. Other helpers build
 * a frame tree to find visible frames, scroll the window, read or clear the text context, and
 * store or restore a remembered element.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyreVan.Common;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.HotSpots;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public static class WebBrowserExtensionMethods
    {
        /// <summary>
        /// Runs a script only for its side effects. The result is dropped, but a failed reply still
        /// throws.
        /// </summary>
        public static Task EvaluateJavaScriptAsync(
            this IWebBrowserFrame frame,
            string script)
        {
            return EvaluateJavaScriptAsyncInternal(frame, script);
        }

        /// <summary>
        /// Shared core of every script call: awaits the frame's reply and turns an unsuccessful one
        /// into a JavaScriptExecutionException carrying the reply's message.
        /// </summary>
        private static async Task<JsonResponse> EvaluateJavaScriptAsyncInternal(
            IWebBrowserFrame frame,
            string script)
        {
            JsonResponse jsonResponse = await frame.ExecuteJavaScriptAsync(script);
            if (!jsonResponse.Success)
                throw new JavaScriptExecutionException(jsonResponse.Message);
            return jsonResponse;
        }

        /// <summary>
        /// Converts the raw result string into T: a missing result gives default(T), strings are
        /// passed through untouched, and everything else is JSON-deserialized, so a result of
        /// "true" read as bool gives true.
        /// </summary>
        public static async Task<T> EvaluateJavaScriptAsync<T>(
            this IWebBrowserFrame frame,
            string script)
        {
            JsonResponse jsonResponse = await EvaluateJavaScriptAsyncInternal(frame, script);
            // A null result with T = bool yields false, and with a reference type yields null.
            if (jsonResponse.Result == null)
                return default(T);
            // Strings skip deserialization, so a JSON-quoted value keeps its quotes; callers that
            // expect IDs trim '"' afterwards. The literal text "null" is mapped to null.
            if (typeof(T) == typeof(string))
                return jsonResponse.Result == "null" ? default(T) : (T)(object)jsonResponse.Result;
            // Any result that is not valid JSON for T makes the deserializer throw.
            return JsonConvert.DeserializeObject<T>(jsonResponse.Result);
        }

        /// <summary>
        /// Wraps the string returned by the script as an element in this frame, or returns null
        /// when the script yields null.
        /// </summary>
        public static async Task<HtmlElementReference> GetElementReferenceAsync(
            this IWebBrowserFrame frame,
            string script)
        {
            string elementId = await frame.EvaluateJavaScriptAsync<string>(script);
            return elementId != null ? new HtmlElementReference(frame.Identifier, elementId) : null;
        }

        /// <summary>
        /// Evaluates in the element's frame and strips surrounding quotes, so a result of "\"x\""
        /// becomes the ID x in that same frame.
        /// </summary>
        public static async Task<HtmlElementReference> GetElementReferenceAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element,
          string script)
        {
            string elementId = (await webBrowser.EvaluateJavaScriptAsync<string>(element, script))?.Trim('"');
            return elementId != null ? new HtmlElementReference(element.FrameIdentifier, elementId) : null;
        }

        /// <summary>
        /// Collects the top frame and every descendant frame the page reports as visible, in
        /// depth-first order with the root first.
        /// </summary>
        public static async Task<VisibleFramesResult> GetVisibleFramesAsync(
            this IWebBrowserControl webBrowser)
        {
            WebBrowserFrameNode webBrowserFrameNode = GetFrameHierarchyRootNode(webBrowser);
            List<IWebBrowserFrame> visibleFramesResult = new List<IWebBrowserFrame>();
            await AddVisibleFrames(webBrowserFrameNode);
            return new VisibleFramesResult(visibleFramesResult);

            // A child frame is tested in its parent's document. When the test fails, the child and
            // its whole subtree are skipped. Each child costs one awaited script call, run one
            // after another.
            async Task AddVisibleFrames(WebBrowserFrameNode node)
            {
                visibleFramesResult.Add(node.Frame);
                foreach (WebBrowserFrameNode childNode in node.ChildNodes)
                {
                    ulong frameId = childNode.Frame.Identifier;
                    // Finds the frame element by the identifier the page stamps on it in a data
                    // attribute. A missing element counts as not visible.
                    if (await childNode.Frame.ParentFrame.EvaluateJavaScriptAsync<bool>(($"(function () {{\r\n" + $"                            var frameElement = document.querySelector('[data-grid-frame-identifier=\"{frameId}\"]');\r\n" + $"                            return frameElement !== null && frameElement._grid_isVisibleOnPage();\r\n" + $"                        }})()")))
                        await AddVisibleFrames(childNode);
                }
            }
        }

        /// <summary>
        /// Builds the frame tree in two passes: first one node per frame identifier, then each node
        /// is attached under its parent's node.
        /// </summary>
        private static WebBrowserFrameNode GetFrameHierarchyRootNode(
            this IWebBrowserControl webBrowser)
        {
            WebBrowserFrameNode hierarchyRootNode = null;
            Dictionary<ulong, WebBrowserFrameNode> dictionary = new Dictionary<ulong, WebBrowserFrameNode>();
            foreach (ulong frameIdentifier in webBrowser.GetFrameIdentifiers())
            {
                WebBrowserFrameNode webBrowserFrameNode = new WebBrowserFrameNode(webBrowser.GetFrameById(frameIdentifier));
                dictionary.Add(frameIdentifier, webBrowserFrameNode);
            }

            // The first node is kept as a fallback root. Any node without a parent frame replaces
            // it, so when several frames lack parents, the last one enumerated wins.
            foreach (KeyValuePair<ulong, WebBrowserFrameNode> keyValuePair in dictionary)
            {
                if (hierarchyRootNode == null)
                    hierarchyRootNode = keyValuePair.Value;
                if (keyValuePair.Value.Frame.ParentFrame != null)
                    dictionary[keyValuePair.Value.Frame.ParentFrame.Identifier].ChildNodes.Add(keyValuePair.Value);
                else
                    hierarchyRootNode = keyValuePair.Value;
            }

            return hierarchyRootNode;
        }

        public static async Task<string> GetHotSpotAuditoryFeedbackTextAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element)
        {
            return await webBrowser.ExecuteElementFunctionAsync<string>(element, "_grid_getHotSpotAuditoryFeedbackText()");
        }

        public static async Task<string> GetHotSpotAutoContentTextAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element)
        {
            return await webBrowser.ExecuteElementFunctionAsync<string>(element, "_grid_getHotSpotAutoContentText()");
        }

        /// <summary>
        /// JSON.stringify makes the page return a JSON object, which is then deserialized into
        /// Int32Rect.
        /// </summary>
        public static async Task<Int32Rect> GetElementClientRectAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element)
        {
            return await webBrowser.EvaluateJavaScriptAsync<Int32Rect>(element, "JSON.stringify(document._grid_getElementById('" + element.ElementID + "')._grid_getBoundingClientRect())");
        }

        /// <summary>
        /// With no selector, the element itself is activated as a single click. Otherwise a script
        /// built from the selector with a Click() command runs against the element.
        /// </summary>
        public static async Task ClickElementAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element,
          string selector)
        {
            // Both null and empty selectors take the direct activation path.
            if (string.IsNullOrEmpty(selector))
                await webBrowser.EvaluateJavaScriptAsync(element, "window._grid_activateElement('" + element.ElementID + "', 'SingleClick')");
            else
                await webBrowser.EvaluateJavaScriptAsync(element, "(function (elementId) { window.element = document._grid_getElementById(elementId); if (element === null) { return; } " + AccessibleAppsCommandConversionHelper.ConvertHotSpotCommandToExecutableScript(selector, "Click()") + "})('" + element.ElementID + "')");
        }

        /// <summary>
        /// Reads the result as a string only so that no deserialization is attempted on an unused
        /// value.
        /// </summary>
        private static Task EvaluateJavaScriptAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element,
          string script)
        {
            return webBrowser.EvaluateJavaScriptAsync<string>(element, script);
        }

        /// <summary>
        /// Routes a script to the frame that owns the element.
        /// </summary>
        public static async Task<T> EvaluateJavaScriptAsync<T>(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element,
          string script)
        {
            IWebBrowserFrame frameById = webBrowser.GetFrameById(element.FrameIdentifier);
            // A frame that has gone away raises the same exception type as a failed script, so
            // callers handle one failure type.
            if (frameById == null)
                throw new JavaScriptExecutionException($"Frame '{element.FrameIdentifier}' is no longer available.");
            return await frameById.EvaluateJavaScriptAsync<T>(script);
        }

        /// <summary>
        /// Calls a member on the element, for example focus() becomes
        /// document._grid_getElementById('x').focus() for element ID x.
        /// </summary>
        public static async Task<T> ExecuteElementFunctionAsync<T>(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element,
          string functionInvocation)
        {
            return await webBrowser.EvaluateJavaScriptAsync<T>(element, "document._grid_getElementById('" + element.ElementID + "')." + functionInvocation);
        }

        public static async Task ExecuteElementFunctionAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element,
          string functionInvocation)
        {
            await webBrowser.ExecuteElementFunctionAsync<string>(element, functionInvocation);
        }

        public static async Task FocusElementAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element)
        {
            await webBrowser.ExecuteElementFunctionAsync(element, "focus()");
        }

        /// <summary>
        /// Scrolls the window by fixed pixel steps or by pages. Down with Medium scrolls by (0,
        /// 400), and Left with Large scrolls by (-200, 0). Directions other than the four handled
        /// ones do nothing, and an unknown size throws ArgumentOutOfRangeException.
        /// </summary>
        public static async Task Scroll(
          this IWebBrowserControl webBrowser,
          ScreenDirection direction,
          ScrollMovementSize size)
        {
            // Left and Up scroll toward negative coordinates, and every other direction scrolls
            // toward positive ones.
            int dir = direction == ScreenDirection.Left || direction == ScreenDirection.Up ? -1 : 1;
            if (direction == ScreenDirection.Up || direction == ScreenDirection.Down)
            {
                switch (size)
                {
                    case ScrollMovementSize.Small:
                        await webBrowser.ScrollBy(0, 80 * dir);
                        break;
                    case ScrollMovementSize.Medium:
                        await webBrowser.ScrollBy(0, 400 * dir);
                        break;
                    case ScrollMovementSize.Large:
                        await webBrowser.ScrollByPages(dir);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (direction == ScreenDirection.Left || direction == ScreenDirection.Right)
            {
                int x;
                switch (size)
                {
                    case ScrollMovementSize.Small:
                        x = 50;
                        break;
                    case ScrollMovementSize.Medium:
                        x = 100;
                        break;
                    case ScrollMovementSize.Large:
                        x = 200;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                await webBrowser.ScrollBy(x * dir, 0);
            }
        }

        /// <summary>
        /// Treats the control itself as a frame to run window.scrollBy with smooth behaviour.
        /// </summary>
        private static async Task ScrollBy(
          this IWebBrowserControl webBrowser,
          int x,
          int y)
        {
            // Script failures are swallowed, so a scroll that cannot run is silently ignored.
            try
            {
                await ((IWebBrowserFrame)webBrowser).EvaluateJavaScriptAsync($"window.scrollBy({{ left:{x}, top:{y}, behavior:'smooth' }})");
            }
            catch (JavaScriptExecutionException)
            {
            }
        }

        /// <summary>
        /// Scrolls by numPages times 90% of the viewport height, so one page down in a 1000-pixel
        /// window moves 900 pixels and leaves a tenth of the previous view in sight.
        /// </summary>
        private static async Task ScrollByPages(
          this IWebBrowserControl webBrowser,
          int numPages)
        {
            try
            {
                await ((IWebBrowserFrame)webBrowser).EvaluateJavaScriptAsync($"window.scrollBy({{ left:0, top:{numPages} * window.innerHeight * 0.9, behavior:'smooth' }})");
            }
            catch (JavaScriptExecutionException)
            {
            }
        }

        /// <summary>
        /// Returns null when the page reports no text context. Otherwise the text and selection
        /// bounds are wrapped into a TextContext.
        /// </summary>
        public static async Task<TextContext> GetTextContextAsync(
          this IWebBrowserFrame webBrowser)
        {
            JsonTextContext textContext = await webBrowser.EvaluateJavaScriptAsync<JsonTextContext>("window._grid_getTextContext()");
            return textContext == null ? null : new TextContext(DocumentController.CreateTextBase(textContext.Text), new int?(textContext.SelectionStart), new int?(textContext.SelectionEnd));
        }

        public static async Task ClearTextContextAsync(this IWebBrowserControl webBrowser)
        {
            await ((IWebBrowserFrame)webBrowser).EvaluateJavaScriptAsync("window._grid_clearTextContext()");
        }

        /// <summary>
        /// Fire-and-forget: returns at once and calls onDownloaded later, and only when the
        /// download completes normally with non-null bytes. Faulted or cancelled downloads never
        /// reach the callback.
        /// </summary>
        public static void DownloadFavIconAsync(
          this IWebBrowserControl webBrowser,
          Action<byte[]> onDownloaded,
          CancellationToken cancellationToken)
        {
            FavIconDownloader.DownloadFavIconAsync(webBrowser, cancellationToken).ContinueWith((Action<Task<byte[]>>)(t =>
            {
                if (t.Result == null)
                    return;
                onDownloaded(t.Result);
            }), TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        public static Task<IReadOnlyList<HotSpot>> CreateHotSpotsAsync(
          this IWebBrowserControl webBrowser,
          WebBrowserLinksSource linkSource,
          string selector = null)
        {
            return HotSpotter.CreateHotSpotsAsync(webBrowser, linkSource, selector);
        }

        /// <summary>
        /// Passes the element as JSON, or the literal null to clear the remembered element under
        /// that attribute name.
        /// </summary>
        public static async Task SetMemoizedElementAsync(
          this IWebBrowserControl webBrowser,
          string currentElementDataAttributeName,
          HtmlElementReference element)
        {
            await ((IWebBrowserFrame)webBrowser).EvaluateJavaScriptAsync($"window._grid_setMemoizedElement('{currentElementDataAttributeName}', {element?.AsJson() ?? "null"})");
        }

        /// <summary>
        /// Returns the remembered element only while it still exists. A null result, a vanished
        /// frame, or an ID that no longer resolves in that frame all give null.
        /// </summary>
        public static async Task<HtmlElementReference> GetMemoizedElementAsync(
          this IWebBrowserControl webBrowser,
          string currentElementDataAttributeName)
        {
            HtmlElementReference element = await ((IWebBrowserFrame)webBrowser).EvaluateJavaScriptAsync<HtmlElementReference>("window._grid_getMemoizedElement('" + currentElementDataAttributeName + "')");
            if (element == null)
                return null;
            // The stored ID comes back JSON-quoted, so the quotes are stripped before it is reused
            // in scripts.
            element.ElementID = element.ElementID.Trim('"');
            string format = "document._grid_getElementById('" + element.ElementID + "') !== null";
            IWebBrowserFrame frame = webBrowser.GetFrameById(element.FrameIdentifier);
            if (frame == null)
                return null;
            return !await frame.EvaluateJavaScriptAsync<bool>(format) ? null : element;
        }

        public static Task<bool> ElementContainsHotSpotAsync(
          this IWebBrowserControl webBrowser,
          HtmlElementReference element)
        {
            return webBrowser.ExecuteElementFunctionAsync<bool>(element, "_grid_containsHotSpot()");
        }

        /// <summary>
        /// Linear scan over all frames that returns the first whose Name matches exactly, or null
        /// when none does.
        /// </summary>
        public static IWebBrowserFrame GetFrameByName(
          this IWebBrowserControl webBrowser,
          string name)
        {
            foreach (ulong frameIdentifier in webBrowser.GetFrameIdentifiers())
            {
                IWebBrowserFrame frameById = webBrowser.GetFrameById(frameIdentifier);
                if (frameById.Name == name)
                    return frameById;
            }
            return null;
        }

        /// <summary>
        /// Frames found by GetVisibleFramesAsync, root first, then descendants depth-first.
        /// </summary>
        public sealed class VisibleFramesResult
        {
            public IReadOnlyList<IWebBrowserFrame> VisibleFrames { get; }

            internal VisibleFramesResult(IReadOnlyList<IWebBrowserFrame> visibleFrames)
            {
                VisibleFrames = visibleFrames;
            }
        }

        /// <summary>
        /// Tree node used only while collecting visible frames. ChildNodes is filled by
        /// GetFrameHierarchyRootNode.
        /// </summary>
        private sealed class WebBrowserFrameNode
        {
            public IWebBrowserFrame Frame { get; }

            public List<WebBrowserFrameNode> ChildNodes { get; } = new List<WebBrowserFrameNode>();

            internal WebBrowserFrameNode(IWebBrowserFrame frame)
            {
                Frame = frame;
            }
        }

        /// <summary>
        /// Shape of the JSON returned by window._grid_getTextContext(). Missing selection fields
        /// deserialize to 0.
        /// </summary>
        private sealed class JsonTextContext
        {
            public string Text { get; set; }

            public int SelectionStart { get; set; }

            public int SelectionEnd { get; set; }
        }
    }
}
