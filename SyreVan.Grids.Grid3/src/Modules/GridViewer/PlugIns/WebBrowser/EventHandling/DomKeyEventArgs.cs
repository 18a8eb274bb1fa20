/*
 * Carries a DOM key event's timestamp and key code; Handled is settable so a handler can mark the
 * key as dealt with.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling
{
    public sealed class DomKeyEventArgs : EventArgs
    {
        public long Timestamp { get; }
        public uint KeyCode { get; }
        public bool Handled { get; set; }

        public DomKeyEventArgs(long timestamp, uint keyCode)
        {
            Timestamp = timestamp;
            KeyCode = keyCode;
        }
    }
}
