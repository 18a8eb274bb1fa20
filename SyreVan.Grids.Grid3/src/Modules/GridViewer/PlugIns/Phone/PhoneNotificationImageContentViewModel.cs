/*
 * Notification image for phone live cells: the base gets the plug-in's message manager, or null
 * without a plug-in, and Phone exposes the plug-in's PhoneViewModel, staying null when there is no
 * plug-in.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhoneNotificationImageContentViewModel : NotificationImageContentViewModel
    {
        public PhoneViewModel Phone { get; private set; }

        public PhoneNotificationImageContentViewModel(PhonePlugIn plugIn, CaptionAndImageCellContent captionAndImageContent)
            : base(plugIn?.MessageManager, captionAndImageContent)
        {
            if (plugIn != null)
            {
                Phone = plugIn.Phone;
            }
        }
    }
}
