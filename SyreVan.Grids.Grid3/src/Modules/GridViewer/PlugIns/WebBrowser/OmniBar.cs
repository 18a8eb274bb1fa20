using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public static class OmniBar
    {
        /// <summary>
        /// Convert a string typed into the omnibar into a URL - as a search term if necessary.
        /// </summary>
        public static string GetUrl(string text)
        {
            var s = text.Trim();
            if (s.StartsWith("http://") || s.StartsWith("https://"))
            {
                return s;
            }

            if (s.Contains(".") && !s.Contains(" "))
            {
                return s;
            }

            if (s.StartsWith("about:") || s.StartsWith("chrome://"))
            {
                return s;
            }

            return "http://www.google.com/search?q=" + Uri.EscapeDataString(s);
        }
    }
}
