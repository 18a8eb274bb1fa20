/*
 * Carries a list of SMS messages together with a flag saying whether they are new; the constructor
 * stores both as given.
 */
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.VCard;
using System.Collections.Generic;

namespace SyreVan.GridPhone.ObexFramework
{
    public class SmsMessagesRequest
    {
        public SmsMessagesRequest(List<SmsMessage> messages, bool newMessages)
        {
            Messages = messages;
            NewMessages = newMessages;
        }

        public List<SmsMessage> Messages { get; }

        public bool NewMessages { get; }
    }
}
