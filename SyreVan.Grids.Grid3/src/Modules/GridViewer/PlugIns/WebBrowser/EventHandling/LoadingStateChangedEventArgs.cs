/*
 * Carries the new LoadingState value when the browser's loading state changes.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling
{
    public sealed class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingState State { get; }

        public LoadingStateChangedEventArgs(LoadingState state)
        {
            State = state;
        }
    }
}
