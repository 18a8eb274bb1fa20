/*
 * Shows one conversation's messages as live-cell content, with a current message that Next and
 * Previous move through in time order. A synchronising collection keeps Messages in step with the
 * conversation's messages and builds each item with the supplied factory. Building this view model
 * selects the latest message and marks the conversation read. DeleteItem marks the current message
 * deleted, picks a neighbour and, when none is left, pops the content stack.
 */
using System.Collections.ObjectModel;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.MessageCaches;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    /// <summary>The messages of one conversation, oldest first, with one of them current (the latest to begin with).</summary>
    public class MessagesViewModel : MessageLiveCellContentViewModelBase
    {
        private readonly ConversationsViewModelBase _conversations;
        private readonly MessageManager _messageManager;
        private readonly LiveCellContentStack<MessageLiveCellContentViewModelBase> _contentStack;
        private MessageViewModelBase _currentItem;

        public MessagesViewModel(ConversationsViewModelBase conversations, ConversationViewModel conversation, MessageManager messageManager,
            LiveCellContentStack<MessageLiveCellContentViewModelBase> contentStack, Func<Message, MessageViewModelBase> createMessage)
        {
            _conversations = conversations;
            _messageManager = messageManager;
            _contentStack = contentStack;
            Conversation = conversation;
            Messages = AddDisposable(new ObservableViewModelSynchronisingCollection<MessageViewModelBase, Message>(
                new Dictionary<Type, Func<Message, MessageViewModelBase>> { { typeof(Message), createMessage } },
                conversation.Model, true));
            // Latest by TimeStamp, or null when the conversation is empty.
            CurrentItem = Messages.OrderBy(m => m.TimeStamp).LastOrDefault();
            conversation.MarkRead(messageManager);
        }

        public ConversationViewModel Conversation { get; }

        public ObservableCollection<MessageViewModelBase> Messages { get; }

        public MessageViewModelBase CurrentItem
        {
            get => _currentItem;
            set
            {
                _currentItem = value;
                NotifyOfPropertyChange(nameof(CurrentItem));
            }
        }

        /// <summary>
        /// Re-sorted on each call because Messages follows the model; OrderBy is stable, so ties
        /// keep collection order.
        /// </summary>
        private List<MessageViewModelBase> Ordered => Messages.OrderBy(m => m.TimeStamp).ToList();

        public override void Next()
        {
            var ordered = Ordered;
            var i = ordered.IndexOf(CurrentItem);
            // IndexOf gives -1 when CurrentItem is null or gone, so Next then moves to index 0,
            // the oldest message.
            if (i + 1 < ordered.Count)
            {
                CurrentItem = ordered[i + 1];
            }
        }

        public override void Previous()
        {
            var ordered = Ordered;
            var i = ordered.IndexOf(CurrentItem);
            // At the oldest message, or with i = -1, nothing moves.
            if (i > 0)
            {
                CurrentItem = ordered[i - 1];
            }
        }

        public override MessageLiveCellContentViewModelBase Open() => CurrentItem?.Open() ?? this;

        public override void DeleteItem()
        {
            if (CurrentItem == null || _messageManager == null)
            {
                return;
            }
            var ordered = Ordered;
            // Index taken before marking, so the next current item is chosen by position.
            var i = ordered.IndexOf(CurrentItem);
            _messageManager.Mark(new[] { CurrentItem.Model }, MessageStatus.Deleted);
            ordered = Ordered;
            // The old index is clamped into the re-read list. With i = 2 and two messages left,
            // index 1 is chosen, and i = -1 becomes 0.
            CurrentItem = ordered.Count == 0 ? null : ordered[Math.Min(Math.Max(i, 0), ordered.Count - 1)];
            // An empty conversation returns to the previous content, if the stack has one.
            if (CurrentItem == null && _contentStack?.CanPop == true)
            {
                _contentStack.Pop();
            }
        }

        internal override string GetTextToSpeak(out Action<int?, int?> wordStartIndexChangedCallback)
        {
            wordStartIndexChangedCallback = null;
            return CurrentItem?.GetTextToSpeak();
        }

        public override string GetContactAddress() => Conversation.PartnerAddresses.FirstOrDefault();

        public override Message GetSelectedMessage() => CurrentItem?.Model;
    }
}
