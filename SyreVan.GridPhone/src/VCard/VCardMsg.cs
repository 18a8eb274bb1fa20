/*
 * Models a nested BEGIN/END text envelope as a tree of nodes, each holding an id, raw property
 * lines and child nodes, and renders it back to text. CreateBMSG assembles the outgoing SMS
 * envelope: a BMSG node holding a BENV. The BENV in turn holds the recipient VCARD and a BBODY
 * that wraps the message text in a MSG node. Implementing IEnumerable together with Add lets
 * children be listed in a collection initializer.
 */
using SyreVan.GridPhone.MessageAccessProfile;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyreVan.GridPhone.VCard
{
    public class VCardMsg : IEnumerable<VCardMsg>
    {
        public const string BEGIN = "BEGIN:";
        public const string END = "END:";
        public const string MSG = "MSG";

        public string Id { get; }
        public string Body { get; }
        public List<VCardMsg> Children { get; }
        /// <summary>
        /// Raw lines such as "TEL:123", written out and read back verbatim.
        /// </summary>
        public string[] Properties { get; }

        public void Add(VCardMsg vCard) => Children.Add(vCard);
        public IEnumerator<VCardMsg> GetEnumerator() => Children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Children.GetEnumerator();

        public VCardMsg(string id, params string[] properties)
            : this(id, new List<VCardMsg>(), properties)
        { }

        public VCardMsg(string id, List<VCardMsg> children, string[] properties)
        {
            Id = id;
            Children = children;
            Properties = properties;
        }

        public VCardMsg AddChild(VCardMsg child)
        {
            Children.Add(child);
            return child;
        }

        /// <summary>
        /// Renders depth-first: the node's BEGIN line, its properties in order, each child's full
        /// text, then the matching END line, with every line ended by CRLF.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"{BEGIN}{Id}\r\n");
            foreach (var prop in Properties)
            {
                sb.Append(prop).Append("\r\n");
            }
            foreach (var child in Children)
            {
                sb.Append(child.ToString());
            }
            sb.Append($"{END}{Id}\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Splits on every colon, so a line with no colon or with more than one yields default, a
        /// pair with null key and value.
        /// </summary>
        private static KeyValuePair<string, string> ParseProperty(string prop)
        {
            var split = prop.Split(':');
            if (split.Count() != 2)
            {
                return default;
            }
            return new KeyValuePair<string, string>(split[0], split[1]);
        }

        public static VCardMsg CreateBMSG(string phoneNumber, string message, FilterMessageType messageType = FilterMessageType.SMS_GSM)
        {
            // Only SMS_GSM is built; any other type throws before anything is created.
            if(messageType != FilterMessageType.SMS_GSM)
            {
                throw new NotImplementedException($"Not implemented {messageType} yet");
            }

            // Counts the MSG wrapper lines plus the UTF-8 byte size of the text, not its character
            // count, plus 6; for "hi" this is 6 + 3 + 2 + 4 + 3 + 6 = 24.
            var len = (BEGIN.Length + MSG.Length + Encoding.UTF8.GetByteCount(message) + END.Length + MSG.Length + 6);

            // The enum's name is written as it stands, giving the line "TYPE:SMS_GSM".
            VCardMsg bmsg = new VCardMsg(
                "BMSG",
                "VERSION:1.0",
                "TYPE:" + messageType,
                "FOLDER:OUTBOX"
            );
            // AddChild returns the child, so each level can be extended from the variable it is
            // stored in.
            VCardMsg benv = bmsg.AddChild(new VCardMsg(
                "BENV"
            ));
            VCardMsg vcard = benv.AddChild(new VCardMsg(
                "VCARD",
                "VERSION:2.1",
                "TEL:" + phoneNumber
            ));
            VCardMsg bbody = benv.AddChild(new VCardMsg(
                "BBODY",
                "CHARSET:UTF-8",
                "LENGTH:"+len
            ));
            VCardMsg msg = bbody.AddChild(new VCardMsg(
               MSG,
               message
           ));

            return bmsg;
        }


    }
}
