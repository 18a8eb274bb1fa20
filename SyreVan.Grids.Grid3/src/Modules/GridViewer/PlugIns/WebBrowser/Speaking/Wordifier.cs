/*
 * Runs the page helper that splits a context element's text into word elements. ChunkSpeaker calls
 * it before reading a speaking context.
 */
using FormsEyeGaze;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.Speaking
{
	public static class Wordifier
	{
		public static Task CreateWordsAsync(IWebBrowserControl webBrowser, HtmlElementReference contextElement)
		{
			return webBrowser.ExecuteElementFunctionAsync(contextElement, "_grid_createWords()");
		}
	}
}
