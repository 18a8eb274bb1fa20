/*
 * Carries the new SecurityState value when a page's security state changes.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling
{
    public sealed class SecurityStateChangedEventArgs : EventArgs
    {
        public SecurityState SecurityState { get; }

        public SecurityStateChangedEventArgs(SecurityState securityState)
        {
            SecurityState = securityState;
        }
    }
}
