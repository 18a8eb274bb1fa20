/*
 * Event data that carries one boolean, Allow, which is set once in the constructor.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class AllowLocationServiceEventArgs : EventArgs
    {

        public bool Allow { get; }

        public AllowLocationServiceEventArgs(bool allow)
        {
            Allow = allow;
        }
    }
}
