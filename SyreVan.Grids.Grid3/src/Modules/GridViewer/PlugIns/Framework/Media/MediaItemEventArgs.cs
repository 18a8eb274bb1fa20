/*
 * Event data for a change of the current media item, with a flag for backward navigation.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class MediaItemEventArgs : EventArgs
    {
        public MediaItemViewModel Item { get; private set; }

        /// <summary>
        /// True when the change came from moving to the previous item. MediaLiveCellViewModel
        /// copies it into ReverseIntroAnimation.
        /// </summary>
        public bool IsPrevious { get; private set; }

        public MediaItemEventArgs(MediaItemViewModel item, bool isPrevious)
        {
            Item = item;
            IsPrevious = isPrevious;
        }
    }
}
