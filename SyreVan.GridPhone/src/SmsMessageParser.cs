/*
 * Turns MAP listing entries into SmsMessage objects and caches them by direction and handle. The
 * parser maps the listing folder to Incoming or Outgoing, picks the number and contact from the
 * sender or recipient fields, and parses the timestamp. Any entry that throws becomes null and is
 * dropped, and the number dropped is logged. SmsMessageCache keeps one dictionary per SmsType,
 * locks on the outer dictionary in every public member, and keeps the newest message per handle.
 * SendSmsResult pairs the id of a sent message with its OBEX status code.
 */
using SyreVan.GridPhone.MessageAccessProfile;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.GridPhone
{
    public class SendSmsResult
    {
        /// <summary>
        /// One shared instance for the not-connected case, with a null id.
        /// </summary>
        public static SendSmsResult NotConnected { get; } = new SendSmsResult(null, ObexFramework.StatusCode.NotConnected);

        public string MsgId { get; }

        public ObexFramework.StatusCode Status { get; }

        /// <summary>
        /// Success depends only on MsgId being non-null, not on Status.
        /// </summary>
        public bool Success => MsgId != null;

        public SendSmsResult(string msgId, ObexFramework.StatusCode status)
        {
            MsgId = msgId;
            Status = status;
        }
    }

    public class SmsMessage
    {
        public string Handle { get; set; }

        public string Number { get; set; }

        public string Contact { get; set; }

        public string Text { get; set; }

        public bool IsRead { get; set; }

        public bool IsSent { get; set; }

        public SmsType SmsType { get; set; }

        public DateTime Timestamp { get; set; }

        public override string ToString()
        {
            return $"SmsMessage({SmsType}) Text={Text} [{Timestamp.ToString("dd/MM/yyyy HH:mm:ss")}] IsRead={IsRead} IsSent={IsSent} To/From={Contact} Num={Number}";
        }
    }

    /// <summary>
    /// Both type buckets are created in the constructor and never removed, so lookups by Outgoing
    /// or Incoming always find a dictionary.
    /// </summary>
    public class SmsMessageCache
    {
        private readonly Dictionary<SmsType, Dictionary<string, SmsMessage>> _messageCache =
            new Dictionary<SmsType, Dictionary<string, SmsMessage>>();

        public SmsMessageCache(IEnumerable<SmsMessage> messages = null)
        {
            _messageCache.Add(SmsType.Outgoing, new Dictionary<string, SmsMessage>());
            _messageCache.Add(SmsType.Incoming, new Dictionary<string, SmsMessage>());

            // A null sequence is treated as empty.
            AddMessages(messages ?? Enumerable.Empty<SmsMessage>());
        }

        public List<SmsMessage> GetMessages()
        {
            // Returns a new list, so callers can change it without touching the cache.
            lock (_messageCache)
                return _messageCache.SelectMany(p =>  p.Value.Values).ToList();
        }

        public bool AddMessages(IEnumerable<SmsMessage> messages)
        {
            lock (_messageCache)
            {
                // Both calls are made before the results are combined, so Incoming messages are
                // still added when the Outgoing call already returned true; writing them inline
                // with || would skip the second call.
                var outgoing = this.AddMessages(messages, SmsType.Outgoing);
                var incoming = this.AddMessages(messages, SmsType.Incoming);

                return outgoing || incoming;
            }
        }

        /// <summary>
        /// Called only under the lock held by the public AddMessages. Messages of any type other
        /// than the one asked for are skipped, so a type outside Outgoing and Incoming is never
        /// stored. Each message's Handle must be non-null, since a null key makes ContainsKey
        /// throw.
        /// </summary>
        private bool AddMessages(IEnumerable<SmsMessage> messages, SmsType type)
        {
            var didChangeContent = false;

            foreach(var msg in messages.Where(m => m.SmsType == type).ToList())
            {

                if (_messageCache[type].ContainsKey(msg.Handle))
                {
                    // The newer timestamp wins: with a cached message at 10:00, an incoming one at
                    // 10:05 replaces it, while one at 10:00 or 09:55 is skipped and does not count
                    // as a change.
                    if (_messageCache[type][msg.Handle].Timestamp < msg.Timestamp)
                    {
                        Logger.Instance.Error("Attempted to add message with duplicate ID - " + msg.Handle + ", removing older message");
                        _messageCache[type].Remove(msg.Handle);
                    }
                    else
                    {
                        continue;
                    }
                }

                _messageCache[type].Add(msg.Handle, msg);
                didChangeContent = true;
            }

            return didChangeContent;
        }

        /// <summary>
        /// Gives the latest timestamp in the folder's bucket, or null when the bucket is empty;
        /// folders that ToSmsType rejects throw.
        /// </summary>
        public DateTime? GetLastMessageTime(MessageFolderType folderType)
        {
            lock (_messageCache)
                return _messageCache[ToSmsType(folderType)].Values.OrderBy(m => m.Timestamp).LastOrDefault()?.Timestamp;
        }

        public DateTime? GetFirstMessageTime(MessageFolderType folderType)
        {
            lock (_messageCache)
                return _messageCache[ToSmsType(folderType)].Values.OrderBy(m => m.Timestamp).FirstOrDefault()?.Timestamp;
        }

        public void ClearCache()
        {
            lock (_messageCache)
            {
                foreach (var p in _messageCache)
                    p.Value.Clear();
            }
        }

        /// <summary>
        /// Inbox maps to Incoming, and both Outbox and Sent map to Outgoing; every other folder
        /// throws.
        /// </summary>
        public static SmsType ToSmsType(MessageFolderType folder)
        {
            switch (folder)
            {
                case MessageFolderType.Inbox:
                    return SmsType.Incoming;
                case MessageFolderType.Outbox:
                case MessageFolderType.Sent:
                    return SmsType.Outgoing;
            }

            throw new Exception("Unexpected MessageFolderType -> SmsType query");
        }
    }

    public static class SmsMessageParser
    {
        /// <summary>
        /// For example, contact "12345" with number "+4412345" returns true because '+' is not a
        /// digit, and Parse then shows the number instead. A null number with a non-blank contact
        /// throws here, and Parse's catch turns that into a dropped entry.
        /// </summary>
        private static bool IsProbablyDeleveryNotificationMessage(string contact, string number)
        {
            const string chars = "0123456789";

            // if the contact seems to be a phone number, but the address contains non-phone number
            // characters, it used the number instead of the contact
            return
                contact.All(c => chars.Contains(c)) &&
                number.Any(c => !chars.Contains(c));
        }

        /// <summary>
        /// Any exception, from an unsupported folder or from a datetime that does not match
        /// yyyyMMddTHHmmss, yields null instead of propagating. A missing datetime gives
        /// default(DateTime), and a blank contact falls back to the number.
        /// </summary>
        public static SmsMessage Parse(MessageListingObj sms, MessageFolderType folderType)
        {
            try
            {
                var type = SmsMessageCache.ToSmsType(folderType);

                var number = type == SmsType.Outgoing ? sms.recipient_addressing : sms.sender_addressing;
                var contact = type == SmsType.Outgoing ? sms.recipient_name : sms.sender_name;

                if (string.IsNullOrWhiteSpace(contact) || IsProbablyDeleveryNotificationMessage(contact, number))
                    contact = number;

                return new SmsMessage
                {
                    Handle = sms.handle,
                    SmsType = type,
                    Number = number,
                    Contact = contact,
                    Timestamp = string.IsNullOrEmpty(sms.datetime) ? default(DateTime) : DateTime.ParseExact(sms.datetime, "yyyyMMddTHHmmss", null),
                    IsRead = sms.read == "yes",
                    IsSent = sms.sent == "yes"
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null listing or a null msg array gives an empty list. Entries that parse to null are
        /// removed, and only their count is logged, as an error.
        /// </summary>
        public static List<SmsMessage> Parse(MessageListingList msgList, MessageFolderType folderType)
        {
            var smsMsgs = msgList?.msg?.Select(m => Parse(m, folderType)) ?? Enumerable.Empty<SmsMessage>();

            var retVal = smsMsgs.Where(m => m != null).ToList();
            if (msgList?.msg != null && retVal.Count != msgList.msg.Length)
                Logger.Instance.Error($"Failed to parse {msgList.msg.Length - retVal.Count} messages");
            return retVal;
        }
    }
}
