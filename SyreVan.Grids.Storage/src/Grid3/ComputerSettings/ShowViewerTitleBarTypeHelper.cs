/*
 * Lists the viewer title-bar modes in a fixed display order.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public static class ShowViewerTitleBarTypeHelper
    {
        /// <summary>
        /// Yields three values lazily, from the shown menu bar to the hidden one with no touch to
        /// show. Each enumeration starts the sequence again.
        /// </summary>
        public static IEnumerable<ShowViewerTitleBarType> AvailableTypesOrdered
        {
            get
            {
                yield return ShowViewerTitleBarType.ShowMenuBar;
                yield return ShowViewerTitleBarType.HideMenuBar;
                yield return ShowViewerTitleBarType.HideMenuBarNoTouchToShow;
            }
        }
    }
}
