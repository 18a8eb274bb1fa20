/*
 * Immutable pair of script text and an identifier, both fixed at construction.
 */
namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models
{
    public class JavaScriptResource
    {
        public JavaScriptResource(string javaScript, string id)
        {
            JavaScript = javaScript;
            Id = id;
        }

        public string JavaScript { get; }
        public string Id { get; }
    }
}
