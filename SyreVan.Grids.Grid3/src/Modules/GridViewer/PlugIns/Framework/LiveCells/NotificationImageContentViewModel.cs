/*
 * Shows a notification picture on a live cell while its message manager holds any unread message.
 * Each MessagesChanged event re-raises UnreadCount and Symbol, and both are worked out afresh on
 * every read. AddDisposableEventHandler removes the handler when the view model is disposed.
 */
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells
{
    /// <summary>The picture of a live cell that tells of unread messages: a notification mark while any are unread.</summary>
    public class NotificationImageContentViewModel : SwitchSymbolContentViewModelBase
    {
        private readonly MessageManager _messageManager;

        public NotificationImageContentViewModel(MessageManager messageManager, CaptionAndImageCellContent model) : base(model)
        {
            _messageManager = messageManager;
            if (messageManager != null)
            {
                AddDisposableEventHandler<EventHandler<bool>>(h => messageManager.MessagesChanged += h, h => messageManager.MessagesChanged -= h,
                    (s, e) =>
                    {
                        NotifyOfPropertyChange(nameof(UnreadCount));
                        NotifyOfPropertyChange(nameof(Symbol));
                    });
            }
        }

        /// <summary>
        /// Counts on each read; with no manager the count is 0, so Symbol gives no picture.
        /// </summary>
        public int UnreadCount => _messageManager?.GetMessages().Count(m => m.Status == MessageStatus.Unread) ?? 0;

        public override ISymbol Symbol => UnreadCount > 0 ? new LibrarySymbol("[GRID3X]exclamation.wmf") : null;
    }
}
