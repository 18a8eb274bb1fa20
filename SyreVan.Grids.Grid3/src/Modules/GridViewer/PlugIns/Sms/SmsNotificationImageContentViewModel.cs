/*
 * Binds the SMS notification image cell to the plug-in's message manager; a null plug-in passes
 * null to the base instead of throwing.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms
{
   public class SmsNotificationImageContentViewModel : NotificationImageContentViewModel
   {
      public SmsNotificationImageContentViewModel( SmsPlugIn plugIn, 
                                                   CaptionAndImageCellContent captionAndImageContent )
         : base( plugIn?.MessageManager, captionAndImageContent )
      {

      }
   }
}
