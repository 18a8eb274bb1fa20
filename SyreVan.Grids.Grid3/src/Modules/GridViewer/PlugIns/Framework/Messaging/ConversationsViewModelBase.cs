/*
 * Presents a message manager's conversations as a selectable list of conversation view models with
 * one current item, which is enabled while selected and disabled when replaced. The constructor
 * wraps the manager's conversation collection, or an empty one when no manager is given, in a
 * synchronising collection that builds a ConversationViewModel for each message collection. Each
 * change to that list runs OnConversationsChanged, which selects the first conversation when
 * nothing is selected and refreshes EmptyText. Speech, delete, contact address and selected
 * message requests act on CurrentItem, while Next and Previous only invoke delegates assigned from
 * outside.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.MessageData;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    public abstract class ConversationsViewModelBase : MessageLiveCellContentViewModelBase, IAnimatedVirtualizedSelectableViewModel
    {
        private readonly MessageManager _messageManager;
        private readonly ContactManager _contactManager;
        private ConversationViewModel _currentItem;

        public ObservableCollection<ConversationViewModel> Conversations { get; private set; }

        protected virtual void OnCurrentItemChanged(ConversationViewModel previousItem){}

        public ConversationViewModel CurrentItem
        {
            get => _currentItem;
            set
            {
                var previousItem = _currentItem;
                // The old item is disabled before the new one is enabled, so this setter leaves
                // only the new item enabled. OnCurrentItemChanged runs last, after the change
                // notification, and receives the replaced item, which may be null.
                _currentItem?.Disable();
                _currentItem = value;
                _currentItem?.Enable();
                NotifyOfPropertyChange(nameof(CurrentItem));
                OnCurrentItemChanged(previousItem);
            }
        }

        /// <summary>
        /// Speaks the selected conversation when there is one; otherwise it falls back to the base
        /// text and callback.
        /// </summary>
        internal override string GetTextToSpeak(out Action<int?, int?> wordStartIndexChangedCallback)
        {
            if (CurrentItem != null)
            {
                return CurrentItem.GetTextToSpeak(out wordStartIndexChangedCallback);
            }
            return base.GetTextToSpeak(out wordStartIndexChangedCallback);
        }

        protected abstract string NotSynchronisedText { get; }
        
        /// <summary>
        /// Null while loading or while any conversation exists. DependsOn ties its change
        /// notification to IsLoading, and OnConversationsChanged raises it for list changes.
        /// </summary>
        [DependsOn(nameof(IsLoading))]
        public string EmptyText => 
            Conversations.Count == 0 && !IsLoading
                ? GetEmptyText()
                : null;

        internal string GetEmptyText()
        {
            // A null manager counts as not synchronised, so a view built without one always shows
            // NotSynchronisedText.
            if (_messageManager?.HasSynchronised != true)
                return NotSynchronisedText;
            
            return "No messages".T("Grid Viewer");
        }

        public ConversationsViewModelBase(MessageManager messageManager, ContactManager contactManager, ContactAddressType addressType, string language)
        {
            _messageManager = messageManager;
            _contactManager = contactManager;

			var map = new Dictionary<Type, Func<ObservableCollection<Message>, ConversationViewModel>>();

			// The map is keyed by model type. Each message collection gets a view model that is
			// handed GetPartnerAddresses as a delegate, so partners are worked out from that same
			// collection.
			map[typeof(ObservableCollection<Message>)] = item => new ConversationViewModel(item, GetPartnerAddresses, addressType, _contactManager, GridApp.UserContacts, language);

			var src = messageManager == null
                ? new ObservableCollection<ObservableCollection<Message>>()
                : messageManager.Conversations;

			Conversations = AddDisposable(new Collections.Generic.ObservableViewModelSynchronisingCollection<ConversationViewModel, ObservableCollection<Message>>(map, src, true));
			Conversations.CollectionChanged += OnConversationsChanged;
            // Runs the handler once by hand with a Reset, so a list that is already filled at
            // construction gets a current item and EmptyText is announced.
            OnConversationsChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        private string[] GetPartnerAddresses(ObservableCollection<Message> model)
        {
            // An empty conversation has no partners; otherwise the newest message by TimeStamp
            // decides them.
            if (!model.Any())
                return new string[0];
            return GetPartners(model.OrderByDescending(m => m.TimeStamp).First(), _contactManager).Select(p => p.Address).ToArray();
        }

        public static IEnumerable<MessageRecipient> GetPartners(Message message, ContactManager contactManager)
        {
            // The sender goes first as an address-level recipient, followed by the recipients
            // (none when that list is null), and blank addresses are dropped.
            var partners = new[] {new MessageRecipient(message.Sender, MessageRecipientLevel.Address)}.
                Concat(message.Recipients ?? new List<MessageRecipient>()).
                Where(r => !string.IsNullOrWhiteSpace(r.Address)).ToList();

            // An entry is removed when the same address appears later in the list, so the last
            // occurrence of each address is kept; i-- makes the loop recheck the index after a
            // removal. Example: [A, B, A] removes the first A at i=0, then keeps B and A, giving
            // [B, A].
            for (int i = 0; i < partners.Count; i++)
            {
                if (partners.Skip(i + 1).Any(p => p.Address == partners[i].Address))
                    partners.RemoveAt(i--);
            }

            // Drops the first address that IsAccountAddress accepts, but only when another partner
            // remains. Example: [own, X] gives [X], while [own] stays [own].
            var recipient = partners.FirstOrDefault(p => contactManager.IsAccountAddress(p.Address));
            if (partners.Count > 1 && recipient != null)
                partners.Remove(recipient);
            return partners.ToArray();
        }

        private void OnConversationsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only fills an empty selection; an existing selection is never replaced here.
            if (CurrentItem == null && Conversations.Count > 0)
            {
                CurrentItem = Conversations[0];
            }
            
            NotifyOfPropertyChange(nameof(EmptyText));
        }

        public Action NextItem { get; set; }
        public override void Next() => NextItem?.Invoke();

        public Action PreviousItem { get; set; }
        public override void Previous() => PreviousItem?.Invoke();

        public override void DeleteItem()
        {
            if (CurrentItem is { } current)
            {
                // The index is taken before Mark. The selection then moves to whatever
                // conversation sits at that position, or to the last one (null on an empty list)
                // when the index is past the end.
                var i = Conversations.IndexOf(current);
                _messageManager.Mark(current.Model, MessageStatus.Deleted, false);
                CurrentItem = 0 <= i && i < Conversations.Count ? Conversations[i] : Conversations.LastOrDefault();
            }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected conversation has no partner
        /// addresses.
        /// </summary>
        public override string GetContactAddress() => CurrentItem?.PartnerAddresses.FirstOrDefault();
        public override Message GetSelectedMessage() => CurrentItem?.Latest;
    }
}
