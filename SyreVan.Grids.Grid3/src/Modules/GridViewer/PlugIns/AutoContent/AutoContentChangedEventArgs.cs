/*
 * Event arguments for an auto-content change: whether paging should go back to the first page, and
 * whether the targets-available event may be raised, which is allowed unless the caller passes
 * false.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class AutoContentChangedEventArgs : EventArgs
    {
        public AutoContentChangedEventArgs(bool goToFirstPage,
                                           bool allowRaiseTargetsAvailableEvent = true)
        {
            GoToFirstPage = goToFirstPage;
            AllowRaiseTargetsAvailableEvent = allowRaiseTargetsAvailableEvent;
        }

        public bool GoToFirstPage { get; }

        public bool AllowRaiseTargetsAvailableEvent { get; }
    }
}
