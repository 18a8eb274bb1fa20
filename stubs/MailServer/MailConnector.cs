/*
 * Stand-in for the email connector's link to the user's mail server (IMAP to read, SMTP to send):
 * the account is the user's email address; mail waiting to go is handed to the server, and the
 * account's mailbox is read into the message cache, new unread mail being announced. The connection
 * works through the send queue on a thread of its own.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Threading;
using SyreVan.Translation;

namespace MailServer
{
    public class MailConnector : MessagingServiceBase, IEmailConnectorService
    {
        private readonly StandInMailServer _server;
        private bool _isSynchronising;

        public MailConnector(StandInMailServer server)
        {
            _server = server;
        }

        /// <summary>The server the connector reaches.</summary>
        public StandInMailServer Server => _server;

        public event EventHandler IsSynchronisingChanged;

        public bool IsSynchronising
        {
            get => _isSynchronising;
            private set
            {
                if (_isSynchronising == value)
                    return;
                _isSynchronising = value;
                IsSynchronisingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private static string Account => GridApp.User?.Settings.EmailSettings.GetEmailAddress();

        public void TestCanReceive()
        {
            if (string.IsNullOrWhiteSpace(Account))
                throw new InvalidOperationException("No email account is set up.");
        }

        public void TestCanSend() => TestCanReceive();

        public bool IsValidAddress(string address, out string inValidAddressReason)
        {
            inValidAddressReason = null;
            if (System.Net.Mail.MailAddress.TryCreate(address, out var parsed) && parsed.Address == address)
                return true;
            inValidAddressReason = StringTranslator.T("It is not an email address.", "Grid Viewer");
            return false;
        }

        protected override void EnableSynchronisation(BlockingExecutionQueue<bool> queue)
        {
            Task.Run(queue.DoWork);
            AddDisposableEventHandler<EventHandler<string>>(h => _server.MailArrived += h, h => _server.MailArrived -= h,
                (s, address) => { if (string.Equals(address, Account, StringComparison.OrdinalIgnoreCase)) EnqueueSynchronise(false); });
            if (MessageManager != null)
                AddDisposableEventHandler<EventHandler<bool>>(h => MessageManager.MessagesChanged += h, h => MessageManager.MessagesChanged -= h,
                    (s, e) => { if (MessageManager.GetMessages().Any(m => m.Status == MessageStatus.Waiting)) EnqueueSynchronise(false); });
        }

        protected override void Synchronise(bool always)
        {
            var account = Account;
            if (string.IsNullOrWhiteSpace(account))
                return;

            IsSynchronising = true;
            try
            {
                SendWaitingMessages(out _);

                var known = MessageManager.GetMessages().Select(m => m.Id).ToHashSet();
                var received = _server.GetMailbox(account)
                    .Where(m => !known.Contains(m.Id))
                    .Select(m => new Message(m.From, m.Body, m.Date, string.Equals(m.From, account, StringComparison.OrdinalIgnoreCase) ? MessageStatus.Read : MessageStatus.Unread, m.Id, m.Subject,
                        m.To.Select(a => new MessageRecipient(a, MessageRecipientLevel.To)), m.ConversationIds ?? new[] { m.Id }))
                    .ToArray();
                OnContactsReceived(received.Select(m => new Contact(m.Sender, m.Sender, null, ContactAddressType.EmailAddress, m.Sender)).ToArray());
                var newUnread = OnMessagesReceived(received);
                Notify(newUnread, StringTranslator.T("New email from {0}", "Grid Viewer"), null, StringTranslator.T("{0} new emails", "Grid Viewer"),
                    ContactAddressType.EmailAddress, "mail.wmf", CommandCategories.Email.DefaultColour);
            }
            finally
            {
                IsSynchronising = false;
            }
        }

        protected override string SendMessage(Message message)
        {
            return _server.Submit(Account, message.Recipients.Select(r => r.Address), message.Subject, message.PlainText, message.Conversations);
        }
    }
}
