/*
 * Named piece of script code. Its code can be reassigned, while its name is fixed.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class WebBrowserScript
    {
        public string Code;
        public readonly string Name;

        internal WebBrowserScript(string name, string code)
        {
            Name = name;
            Code = code;
        }
    }
}
