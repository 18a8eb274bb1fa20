/*
 * Wraps one conversation's message collection and derives its other values from it on every read.
 * These are the partner addresses through the supplied delegate, a caption of resolved names, the
 * latest message and whether any message is unread. Enable subscribes to CollectionChanged and
 * Disable removes the handler; _isEnabled makes a repeated call do nothing. While subscribed, any
 * change to the collection re-raises the four derived properties. MarkRead goes through the
 * message manager and then raises HasUnread itself.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    /// <summary>
    /// One conversation: its messages, the addresses of the people in it and their names as the contacts resolve them.
    /// While enabled it follows changes to its messages.
    /// </summary>
    public class ConversationViewModel : ViewModelBase, ISynchronisingViewModel<ObservableCollection<Message>>
    {
        private readonly Func<ObservableCollection<Message>, string[]> _getPartnerAddresses;
        private readonly ContactAddressType _contactAddressType;
        private readonly ContactManager _contactManager;
        private readonly ContactCacheManager _userContacts;
        private readonly string _language;
        private bool _isEnabled;

        public ConversationViewModel(ObservableCollection<Message> model, Func<ObservableCollection<Message>, string[]> getPartnerAddresses,
            ContactAddressType contactAddressType, ContactManager contactManager = null, ContactCacheManager userContacts = null, string language = null)
        {
            Model = model;
            _getPartnerAddresses = getPartnerAddresses;
            _contactAddressType = contactAddressType;
            _contactManager = contactManager;
            _userContacts = userContacts;
            _language = language;
            // Detaches the CollectionChanged handler on dispose, whether or not Enable was ever
            // called.
            AddDisposeAction(Disable);
        }

        public ObservableCollection<Message> Model { get; }

        /// <summary>
        /// Without a delegate, or when it returns null, the conversation has no partners.
        /// </summary>
        public string[] PartnerAddresses => _getPartnerAddresses?.Invoke(Model) ?? new string[0];

        /// <summary>The people in the conversation, by the names their contacts give, else by their addresses.</summary>
        public string PartnersCaption => string.Join(", ", PartnerAddresses.Select(a =>
            (_userContacts?.Resolve(a, _contactAddressType) ?? _contactManager?.Resolve(a, _contactAddressType, _language))?.Caption ?? a));

        /// <summary>
        /// Newest by TimeStamp, or null for an empty conversation; the whole collection is sorted
        /// on each read.
        /// </summary>
        public Message Latest => Model.OrderByDescending(m => m.TimeStamp).FirstOrDefault();

        public bool HasUnread => Model.Any(m => m.Status == MessageStatus.Unread);

        public void Enable()
        {
            if (!_isEnabled)
            {
                _isEnabled = true;
                Model.CollectionChanged += OnMessagesChanged;
            }
        }

        public void Disable()
        {
            if (_isEnabled)
            {
                _isEnabled = false;
                Model.CollectionChanged -= OnMessagesChanged;
            }
        }

        private void OnMessagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyOfPropertyChange(nameof(Latest));
            NotifyOfPropertyChange(nameof(PartnerAddresses));
            NotifyOfPropertyChange(nameof(PartnersCaption));
            NotifyOfPropertyChange(nameof(HasUnread));
        }

        /// <summary>The latest message, introduced by who sent it.</summary>
        internal string GetTextToSpeak(out Action<int?, int?> wordStartIndexChangedCallback)
        {
            wordStartIndexChangedCallback = null;
            var latest = Latest;
            // For example, with PartnersCaption "Home, Work" and latest text "See you" the result
            // is "Home, Work. See you"; with no messages it is null.
            return latest == null ? null : $"{PartnersCaption}. {latest.PlainText}";
        }

        public void MarkRead(MessageManager messageManager)
        {
            // ToList takes the unread set once, so the count check and Mark see the same messages.
            var unread = Model.Where(m => m.Status == MessageStatus.Unread).ToList();
            if (unread.Count > 0)
            {
                // With no manager nothing is marked, yet HasUnread is still raised.
                messageManager?.Mark(unread, MessageStatus.Read);
                NotifyOfPropertyChange(nameof(HasUnread));
            }
        }
    }
}
