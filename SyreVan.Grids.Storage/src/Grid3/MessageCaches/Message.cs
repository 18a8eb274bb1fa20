/*
 * Holds one cached message whose scalar fields are XML attributes and whose conversations,
 * recipients and attachments are XML arrays. The full constructor normalises its input: rich
 * content is cloned and reduced to its significant child, recipients are copied, and blank
 * conversation IDs and nameless attachments are dropped. PlainText reads the rich content when
 * present and falls back to PlainContent otherwise. StatusChanged fires only when
 * RaiseStatusChanged is called.
 */
using System.Xml.Serialization;
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Grid3.MessageCaches
{
    public class Message : KeepsUnknownNodesBase, IExternalFileHierarchy
    {
        /// <summary>
        /// The Status setter does not raise this, so code that changes Status must call
        /// RaiseStatusChanged itself.
        /// </summary>
        public event EventHandler StatusChanged;

        [XmlAttribute]
        public DateTime TimeStamp { get; set; }

        [XmlAttribute]
        public MessageStatus Status { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Sender { get; set; }

        [XmlAttribute]
        public string Subject { get; set; }

        [XmlAttribute]
        public string PlainContent { get; set; }

        /// <summary>
        /// Stays null until at least one non-blank ID is added, so readers must allow for null.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(string), ElementName = "Conversation")]
        public List<string> Conversations { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(MessageRecipient), ElementName = "Recipient")]
        public List<MessageRecipient> Recipients { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(MessageAttachment), ElementName = "Attachment")]
        public List<MessageAttachment> Attachments { get; set; }

        public TextBase Content { get; set; }

        /// <summary>
        /// Prefers Content.Text when rich content exists; otherwise returns PlainContent, which may
        /// itself be null.
        /// </summary>
        public string PlainText => Content != null ? Content.Text : PlainContent;

        string IExternalFileHierarchy.GetPathComponent(int? index)
        {
            // The index is ignored, so every attachment of the message gets the same prefix: the
            // Attachments folder combined with the cleaned Id and a trailing hyphen.
            return Path.Combine("Attachments", FileData.RemoveInvalidChars(Id) + "-");
        }

        public void RaiseStatusChanged()
        {
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public Message()
        {
        }

        public Message(string sender, string text, DateTime timeStamp,
            MessageStatus status = MessageStatus.Unread, string id = null, string subject = null,
            IEnumerable<MessageRecipient> recipients = null, IEnumerable<string> conversationIds = null,
            IEnumerable<FileData> attachments = null, TextBase content = null, bool stripFormattingFromContent = true)
        {
            TimeStamp = timeStamp;
            Id = id;
            Sender = sender;
            Status = status;
            Subject = subject;
            if (content != null)
            {
                // Working on a clone means the style reset below changes only this message's copy,
                // not the caller's text tree.
                Content = DocumentController.ExtractSignificantChild(content.Clone());
                if (stripFormattingFromContent)
                {
                    Content.SetTextStyle(new TextStyle(), true);
                }
            }
            else
            {
                PlainContent = text;
            }
            if (recipients != null)
            {
                // Null recipients are skipped and each remaining one is rebuilt from Address and
                // Level, so the message shares no recipient objects with the caller.
                Recipients = recipients.Where(r => r != null)
                    .Select(r => new MessageRecipient(r.Address, r.Level))
                    .ToList();
            }
            AddConversationIds(conversationIds);
            if (attachments != null)
            {
                attachments = attachments.Where(a => !string.IsNullOrWhiteSpace(a.FileName)).ToArray();
                if (attachments.Any())
                {
                    Attachments = attachments.Select(a => new MessageAttachment() {File = a}).ToList();
                }
            }
        }

        /// <summary>
        /// Appends rather than replaces and keeps duplicates; null or all-blank input leaves
        /// Conversations untouched, possibly still null.
        /// </summary>
        public void AddConversationIds(IEnumerable<string> conversationIds)
        {
            if (conversationIds != null)
            {
                conversationIds = conversationIds.Where(c => !string.IsNullOrWhiteSpace(c));
                if (conversationIds.Any())
                {
                    if (Conversations == null)
                    {
                        Conversations = new List<string>();
                    }
                    Conversations.AddRange(conversationIds);
                }
            }
        }
    }
}
