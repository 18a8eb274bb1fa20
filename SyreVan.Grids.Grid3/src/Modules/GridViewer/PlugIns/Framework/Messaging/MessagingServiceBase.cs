/*
 * Base for messaging services that keeps local contact and message managers in step with a remote
 * service. Nothing is active until EnableSynchronisation is called. Until then both managers are
 * null, EnqueueSynchronise does nothing, and incoming data is ignored. That call creates a queue
 * whose items are forwarded to the abstract Synchronise, triggers an initial forced sync, and also
 * re-syncs whenever the local messages change and ask for it. Derived classes implement
 * SendMessage and Synchronise and call back into the receive, delete, send and notify helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Symbols;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    public abstract class MessagingServiceBase : DisposableBase, IMessagingService
    {
        /// <summary>
        /// Each queued value is the "always" flag that is later passed to Synchronise.
        /// </summary>
        private BlockingExecutionQueue<bool> _sendQueue;

        protected abstract void EnableSynchronisation(BlockingExecutionQueue<bool> queue);

        protected abstract void Synchronise(bool always);

        protected abstract string SendMessage(Message message);

        protected ContactManager ContactManager { get; private set; }

        protected MessageManager MessageManager { get; private set; }

        /// <summary>
        /// The ids are first mapped to stored messages, and those are then deleted. This does
        /// nothing before synchronisation is enabled.
        /// </summary>
        protected virtual void OnMessagesDeleted(string[] ids)
        {
            if (MessageManager != null)
            {
                MessageManager.Delete(MessageManager.GetMessages(ids));
            }
        }

        /// <summary>
        /// Returns an empty list before synchronisation is enabled. Otherwise it returns whatever
        /// MessageManager.Add gives back for the new batch.
        /// </summary>
        protected List<Message> OnMessagesReceived(Message[] e)
        {
            if (MessageManager == null)
            {
                return new List<Message>();
            }

            // Mark the service as fully synchronised
            MessageManager.SetSynchronised(true, false);

            // Store new messages
            return MessageManager.Add(e, true);
        }

        /// <summary>
        /// Does nothing for an empty list. For 3 messages, descriptionIfMany is formatted with 3.
        /// For a single message, descriptionIfOne is formatted with the sender's contact caption,
        /// or with the raw sender when no contact matches.
        /// </summary>
        protected void Notify(List<Message> newUnreadMessages, string descriptionIfOne, string audioDescriptionIfOneUnknown, string descriptionIfMany, ContactAddressType addressType, string symbolReference, Common.Color color)
        {
            if (newUnreadMessages.Count > 0)
            {
                // Assume we notify about several messages
                string description = string.Format(descriptionIfMany, newUnreadMessages.Count);
                string audioDescription = null;

                // Notify about a single message with information about who it was received from
                if (newUnreadMessages.Count == 1)
                {
                    string sender = newUnreadMessages.Single().Sender;
                    // The user's own contacts are checked first, and the synced contacts only as a
                    // fallback.
                    var contact = GridApp.UserContacts.Resolve(sender, addressType) ?? ContactManager.Resolve(sender, addressType);
                    description = string.Format(descriptionIfOne, contact == null ? sender : contact.Caption);

                    // The spoken description is used only for a single message from an
                    // unrecognised phone number. Otherwise audioDescription stays null.
                    if (contact == null && addressType == ContactAddressType.PhoneNumber)
                    {
                        audioDescription = audioDescriptionIfOneUnknown;
                    }
                }

                // Enqueue the notification
                Services.Notification.Enqueue(description, new LibrarySymbol("[GRID3X]" + symbolReference), color, null, audioDescription);
            }
        }

        /// <summary>
        /// Contacts with a blank address or a blank display name are dropped, and nothing is stored
        /// when none remain or when synchronisation is not enabled.
        /// </summary>
        public void OnContactsReceived(Contact[] e)
        {
            e = e.Where(c => !string.IsNullOrWhiteSpace(c.Address) && !string.IsNullOrWhiteSpace(c.DisplayName)).ToArray();
            if (ContactManager != null && e.Length != 0)
            {
                ContactManager.Add(e);
            }
        }

        /// <summary>
        /// This must be called before any sync or receive helper has an effect. A forced sync is
        /// queued before the derived class receives the queue.
        /// </summary>
        public void EnableSynchronisation(ContactManager contactManager, MessageManager messageManager)
        {
            _sendQueue = AddDisposable(new BlockingExecutionQueue<bool>());
            _sendQueue.Execute += OnSendQueueExecute;

            ContactManager = contactManager;
            MessageManager = messageManager;

            if (messageManager != null)
            {
                // The handler is registered together with its unsubscribe action, so it can be
                // detached later.
                AddDisposableEventHandler<EventHandler<bool>>(h => MessageManager.MessagesChanged += h,
                                          h => MessageManager.MessagesChanged -= h,
                                          OnLocalMessagesChanged);
            }

            EnqueueSynchronise(true);
            EnableSynchronisation(_sendQueue);
        }

        /// <summary>
        /// Syncs triggered by local changes pass false, in contrast with the initial sync, which
        /// passes true.
        /// </summary>
        private void OnLocalMessagesChanged(object sender, bool triggerSync)
        {
            if (triggerSync)
            {
                EnqueueSynchronise(false);
            }
        }

        /// <summary>
        /// This does nothing before EnableSynchronisation has created the queue.
        /// </summary>
        protected void EnqueueSynchronise(bool always = true)
        {
            if (_sendQueue != null)
            {
                _sendQueue.Enqueue(always);
            }
        }

        private void OnSendQueueExecute(object sender, bool always)
        {
            Synchronise(always);
        }

        /// <summary>
        /// Returns true if at least one message was sent. The out flag reports whether any send
        /// threw, so both can be true at once.
        /// </summary>
        protected bool SendWaitingMessages(out bool anyFailed)
        {
            bool anySucceeded = false;

            anyFailed = false;
            if (MessageManager != null)
            {
                // Only messages with Waiting status are attempted, each once for each call.
                foreach (var message in MessageManager.GetMessages().Where(m => m.Status == MessageStatus.Waiting))
                {
                    try
                    {
                        // The id returned by the service replaces the message id, and the
                        // timestamp becomes the local send time, before the message is marked
                        // Sent.
                        message.Id = SendMessage(message);
                        message.TimeStamp = DateTime.Now;
                        MessageManager.Mark(new[] { message }, MessageStatus.Sent, true);
                        anySucceeded = true;
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.ErrorFormat("Unable to send message: {0}", e);
                        anyFailed = true;
                    }
                }
            }

            return anySucceeded;
        }
    }
}
