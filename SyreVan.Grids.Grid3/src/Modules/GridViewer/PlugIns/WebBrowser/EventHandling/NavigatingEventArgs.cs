/*
 * Carries the target URI of a navigation and whether it happens in the main frame.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling
{
    public sealed class NavigatingEventArgs : EventArgs
    {
        public Uri Uri { get; }
        public bool IsMainFrame { get; }

        public NavigatingEventArgs(Uri uri, bool isMainFrame)
        {
            Uri = uri;
            IsMainFrame = isMainFrame;
        }
    }
}
