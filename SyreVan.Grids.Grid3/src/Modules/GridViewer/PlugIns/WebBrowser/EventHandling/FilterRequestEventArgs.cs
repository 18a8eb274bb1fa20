/*
 * Carries a request URI and inherits Cancel, so a handler can flag the request as cancelled.
 */
using System;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling
{
    public sealed class FilterRequestEventArgs : CancelEventArgs
    {
        public Uri Uri { get; }

        public FilterRequestEventArgs(Uri uri)
        {
            Uri = uri;
        }
    }
}
