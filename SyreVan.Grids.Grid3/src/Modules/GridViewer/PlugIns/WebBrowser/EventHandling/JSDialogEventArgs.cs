/*
 * Carries the message text of a JavaScript dialog to event handlers.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling
{
    public sealed class JSDialogEventArgs : EventArgs
    {
        public string Message { get; }

        public JSDialogEventArgs(string message)
        {
            Message = message;
        }
    }
}
