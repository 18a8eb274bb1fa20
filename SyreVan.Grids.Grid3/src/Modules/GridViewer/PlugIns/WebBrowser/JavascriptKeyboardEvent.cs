/*
 * Holds the key code of a keyboard event in a single settable property.
 */
using Chromium;
using Newtonsoft.Json;
using System.Collections.Concurrent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class JavascriptKeyboardEvent
    {
        public uint KeyCode
        {
            get;
            set;
        }
    }
}
