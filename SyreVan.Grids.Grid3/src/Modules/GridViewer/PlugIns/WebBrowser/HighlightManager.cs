/*
 * Moves a CSS highlight class from one element to another by running the page's unhighlight and
 * highlight helpers; either element may be null, and its step is then skipped.
 */
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
	internal static class HighlightManager
	{
		public static async Task HighlightElementAsync(IWebBrowserControl webBrowser, HtmlElementReference currentElement, HtmlElementReference newElement, string cssClass)
		{
			if (currentElement != null)
			{
				await webBrowser.ExecuteElementFunctionAsync(currentElement, $"_grid_unhighlightElement('{cssClass}')");
			}

			if (newElement != null)
			{
				await webBrowser.ExecuteElementFunctionAsync(newElement, $"_grid_highlightElement('{cssClass}')");
			}
		}
	}
}
