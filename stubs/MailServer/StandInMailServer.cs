/*
 * Stand-in for a mail server (IMAP and SMTP). It keeps one mailbox per address in memory: mail it is
 * given is recorded as sent and put into the mailbox of every recipient, so mail a user sends to
 * their own address comes back to them. Deliver puts outside mail into a mailbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MailServer
{
    public class StandInMailServer
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<Mail>> _mailboxes = new Dictionary<string, List<Mail>>(StringComparer.OrdinalIgnoreCase);
        private int _nextId = 1;

        /// <summary>Raised with the address of a mailbox that has new mail.</summary>
        public event EventHandler<string> MailArrived;

        /// <summary>Everything that was handed to the server to send, in order.</summary>
        public List<Mail> Sent { get; } = new List<Mail>();

        /// <summary>Takes mail to send; returns the id the server gave it.</summary>
        public string Submit(string from, IEnumerable<string> to, string subject, string body, IEnumerable<string> conversationIds)
        {
            Mail mail;
            lock (_lock)
            {
                mail = new Mail($"<{_nextId++}@mail.stand-in>", from, to.ToList(), subject, body, DateTime.Now, conversationIds?.ToList());
                Sent.Add(mail);
            }
            foreach (var recipient in mail.To)
                Deliver(recipient, mail);
            return mail.Id;
        }

        /// <summary>Puts mail into the mailbox of the address.</summary>
        public void Deliver(string address, Mail mail)
        {
            lock (_lock)
            {
                if (!_mailboxes.TryGetValue(address, out var mailbox))
                    _mailboxes[address] = mailbox = new List<Mail>();
                mailbox.Add(mail);
            }
            MailArrived?.Invoke(this, address);
        }

        public Mail Deliver(string address, string from, string subject, string body)
        {
            Mail mail;
            lock (_lock)
                mail = new Mail($"<{_nextId++}@mail.stand-in>", from, new List<string> { address }, subject, body, DateTime.Now, null);
            Deliver(address, mail);
            return mail;
        }

        public IReadOnlyList<Mail> GetMailbox(string address)
        {
            lock (_lock)
                return _mailboxes.TryGetValue(address ?? string.Empty, out var mailbox) ? mailbox.ToList() : new List<Mail>();
        }
    }

    public record Mail(string Id, string From, IReadOnlyList<string> To, string Subject, string Body, DateTime Date, IReadOnlyList<string> ConversationIds);
}
