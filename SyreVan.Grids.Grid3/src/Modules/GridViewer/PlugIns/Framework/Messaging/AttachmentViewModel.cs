/*
 * Presents one message attachment as messaging live-cell content. Its preview is built from the
 * attachment's file name and data. Saving hands the file to the photos plug-in's attachments
 * folder and then raises SnapshotTaken. The contact address and selected message come from the
 * conversation and message it was built with.
 */
using System;
using System.Linq;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserOptions.Styles.Content;
using SyreVan.Grids.Storage.Grid3.MessageData;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.LiveCells;
using SyreVan.Grids.Storage.Grid3.Gestures;
using SyreVan.Grids.Storage.Grid3.Symbols.Cache;
using SyreVan.Grids.Grid3.Behaviours.Files;
using SyreVan.Grids.Storage.Grid3.UserOptions.Styles;
using SyreVan.Grids.Grid3.Framework.Storage.MessageQueue;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    public class AttachmentViewModel : MessageLiveCellContentViewModelBase, Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells.ISnapshotTaker
    {
		private readonly IGridViewer _gridViewer;
		private readonly TextAndSymbol _preview;
        
        private readonly Message _message;
        private readonly MessageAttachment _attachment;
        private readonly ConversationViewModel _conversation;

        public event EventHandler SnapshotTaken;

		public TextAndSymbol Preview => _preview;

		public AttachmentViewModel(
			MessageAttachment attachment,
			Message message,
			ConversationViewModel conversation,
			IGridViewer gridViewer)
        {
            _message = message;
            _attachment = attachment;
            _conversation = conversation;
			_gridViewer = gridViewer;
            // With no file, both the caption and the symbol are null; otherwise the symbol is made
            // from the file's bytes and name.
            _preview = new TextAndSymbol(attachment.File?.FileName, attachment.File == null ? null : new SyreVan.Symbols.DataSymbol(attachment.File.Data, attachment.File.FileName));
        }

        public override void SaveAttachment()
        {
            SaveAttachment(_gridViewer, _attachment);

            // Raised only after the save returns, so if saving throws, listeners are not told.
            SnapshotTaken?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Static: it needs only the viewer and the attachment, not this instance's state.
        /// </summary>
        public static void SaveAttachment(IGridViewer gridViewer, MessageAttachment attachment)
        {
			var photos = gridViewer.PlugInManager.GetPlugIn<Grids.Grid3.Modules.GridViewer.PlugIns.Photos.PhotosPlugIn>();
           
            photos.SavePhoto(Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media.KnownPhotoFolder.Attachments, attachment.File);
        }

        public override void DeleteItem()
        {
        }

        /// <summary>
        /// Null when the conversation has no partners.
        /// </summary>
        public override string GetContactAddress() => _conversation.PartnerAddresses.FirstOrDefault();

        public override Message GetSelectedMessage() => _message;
    }
}
