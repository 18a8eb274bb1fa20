/*
 * Collects hotspots from the visible frames of a browser by running page scripts and turning their
 * JSON results into HotSpot objects tied to each frame's identifier. For the focused-element
 * source, it first asks the focused frame for the hotspots of its focused element and returns them
 * if the script gave a result. Otherwise it queries every frame, with optional selector and text
 * filters built from the caller's selector. A script failure in one frame is skipped so other
 * frames still contribute, and any other failure is logged and yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.HotSpots
{
    public static class HotSpotter
    {
        /// <summary>
        /// Asks each visible frame to assign hotspot IDs. Errors are swallowed both per frame and
        /// around the frame lookup, so this call does not throw.
        /// </summary>
        public static async Task EnsureHotSpotsAsync(IWebBrowserControl webBrowser)
        {
            try
            {
                foreach (var frame in (await webBrowser.GetVisibleFramesAsync()).VisibleFrames)
                {
                    try
                    {
                        await frame.EvaluateJavaScriptAsync("window._grid_ensureHotSpotIds()");
                    }
                    catch (JavaScriptExecutionException)
                    {
                        // ignore error; assume that the frame has gone
                    }
                }
            }
            catch
            {
            }
        }

        public static async Task<IReadOnlyList<HotSpot>> CreateHotSpotsAsync(IWebBrowserControl webBrowser, WebBrowserLinksSource linkSource, string selector = null)
        {
            try
            {
                var visibleFramesInfo = await webBrowser.GetVisibleFramesAsync();

                // If source is focused element and there is a current focused element
                // return the HotSpot so that immediate focus is returned to the element
                if (linkSource == WebBrowserLinksSource.FocusedElement)
                {
                    IWebBrowserFrame focusedFrame = null;

                    // Get focused frame for hot spots
                    foreach (var frame in visibleFramesInfo.VisibleFrames)
                    {
                        // Only the first frame that reports focus is used.
                        if (await frame.GetIsFocusedAsync())
                        {
                            focusedFrame = frame;
                            break;
                        }
                    }

                    if (focusedFrame != null)
                    {
                        var hotSpot = await GetFocusedElementHotSpots(focusedFrame);

                        // Null means the script failed or returned nothing, and the code falls
                        // through to the general search; an empty array is returned as is.
                        if (hotSpot != null)
                        {
                            return hotSpot;
                        }
                    }
                }

                // The selector filters elements only for the Selector source; otherwise JavaScript
                // undefined is passed in its place.
                var selectorString = linkSource == WebBrowserLinksSource.Selector && !string.IsNullOrEmpty(selector)
                    ? AccessibleAppsCommandConversionHelper.ConvertHotSpotCommandToExecutableScript(selector, nameof(HotSpot.Selector))
                    : "undefined";

                // The text filter, by contrast, is built whenever a selector is given, whatever
                // the source.
                var textSelectorString = !string.IsNullOrEmpty(selector)
                    ? AccessibleAppsCommandConversionHelper.ConvertHotSpotCommandToExecutableScript(selector, "Text")
                    : "undefined";

                var hotSpots = new List<HotSpot>();

                foreach (var frame in visibleFramesInfo.VisibleFrames)
                {
                    JsonHotSpot[] jsonHotSpots;
                    try
                    {
                        jsonHotSpots = await frame.EvaluateJavaScriptAsync<JsonHotSpot[]>($"window._grid_getHotSpots({selectorString}, {textSelectorString})");
                    }
                    catch (JavaScriptExecutionException exception)
                    {
                        // ignore error; assume that the frame has gone
                        Logger.Instance.ErrorFormat("Failed to get hotspot on frame {0} {1}", frame.Name, exception);
                        continue;
                    }
                    if (jsonHotSpots != null)
                    {
                        hotSpots.AddRange(
                            jsonHotSpots.Select(
                                x => new HotSpot(
                                         new HtmlElementReference(frame.Identifier, x.ElementID),
                                         x.Text,
                                         x.Bounds,
                                         linkSource == WebBrowserLinksSource.Selector ? selector : null)));
                    }
                }

                // May be empty when no frame yields hotspots.
                return hotSpots;
            }
            catch (Exception exception)
            {
                Logger.Instance.ErrorFormat("Failed to get hotspots {0}", exception);
                return Array.Empty<HotSpot>();
            }
        }

        private static async Task<IReadOnlyList<HotSpot>> GetFocusedElementHotSpots(IWebBrowserFrame focusedFrame)
        {
            JsonHotSpot[] focusedHotSpots;
            try
            {
                focusedHotSpots = await focusedFrame.EvaluateJavaScriptAsync<JsonHotSpot[]>("window._grid_getFocusedElementHotSpots()");
            }
            catch (JavaScriptExecutionException)
            {
                // ignore error; assume that the frame has gone
                return null;
            }

            if (focusedHotSpots == null)
            {
                return null;
            }

            var hotSpot = from jsonHotSpot in focusedHotSpots
                          select new HotSpot(
                                     new HtmlElementReference(focusedFrame.Identifier, jsonHotSpot.ElementID),
                                     jsonHotSpot.Text,
                                     jsonHotSpot.Bounds,
                                     null);

            return hotSpot.ToArray();
        }

        /// <summary>
        /// Shape of each item the page scripts return, as deserialized by EvaluateJavaScriptAsync.
        /// </summary>
        private sealed class JsonHotSpot
        {
            public string ElementID { get; set; }
            public string Text { get; set; }
            public Int32Rect Bounds { get; set; }
        }
    }
}
