/*
 * Stands in for a mobile phone's phonebook (PBAP) and message (MAP) servers (a device, reached over Bluetooth).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BluetoothPhone
{
    /// <summary>
    /// A phone's OBEX server for phonebook access (PBAP) or message access (MAP): it takes OBEX
    /// request packets off the link, keeps its connection and current folder, and answers from its
    /// own contacts, call history and messages. Objects longer than the packet limit it sets go
    /// out as a series of Continue responses, one for each further Get packet.
    /// </summary>
    public class FakeObexPhone : FakePhoneLink
    {
        public static readonly Guid PhonebookTarget = new Guid("796135f0-f0c5-11d8-0966-0800200c9a66");
        public static readonly Guid MessageAccessTarget = new Guid("bb582b40-420c-11db-b0de-0800200c9a66");
        private const uint ConnectionId = 7;

        private readonly Guid _target;
        private readonly List<byte> _input = new List<byte>();
        private readonly Queue<byte[]> _pendingBody = new Queue<byte[]>();
        private List<string> _folder = new List<string>();
        private bool _connected;

        public FakeObexPhone(Guid target)
        {
            _target = target;
        }

        /// <summary>Most body bytes one response packet carries.</summary>
        public int BodyChunk { get; set; } = 200;

        public Dictionary<string, string> Objects { get; } = new Dictionary<string, string>();

        public List<PhoneMessage> Messages { get; } = new List<PhoneMessage>();

        public List<string> Requests { get; } = new List<string>();

        public bool? NotificationsOn { get; private set; }

        /// <summary>Most entries one message listing holds, as a phone may list fewer than asked for.</summary>
        public int PageSize { get; set; } = 1024;

        /// <summary>The response code the phone gives to a pushed message (0xA0 success, final).</summary>
        public byte PushResponse { get; set; } = 0xA0;

        public string CurrentFolder => string.Join("/", _folder);

        /// <summary>The phone's user has not let the PC have the phonebook: each phonebook request is answered Service Unavailable (0xD3).</summary>
        public bool RefusesPhonebook { get; set; }

        protected override void Received(byte[] data)
        {
            _input.AddRange(data);
            while (_input.Count >= 3)
            {
                var length = (_input[1] << 8) | _input[2];
                if (_input.Count < length)
                    return;
                var packet = _input.Take(length).ToArray();
                _input.RemoveRange(0, length);
                Handle(packet);
            }
        }

        private void Handle(byte[] packet)
        {
            var opcode = packet[0];
            // The Connect request's version, flags and maximum packet length are skipped and never
            // read, so responses are cut by BodyChunk alone, whereas an OBEX server keeps each
            // response within the packet length the client announced.
            var headerStart = opcode == 0x80 ? 7 : opcode == 0x85 ? 5 : 3;
            var headers = ParseHeaders(packet, headerStart);
            Requests.Add(string.Join(" ", new[] { opcode.ToString("X2"), Text(headers, 0x42), Name(headers) }.Where(p => !string.IsNullOrEmpty(p))));

            if (opcode == 0x80)
            {
                var target = headers.TryGetValue(0x46, out var t) ? new Guid(t, bigEndian: true) : Guid.Empty;
                if (target != _target)
                {
                    Respond(0xD3);
                    return;
                }
                _connected = true;
                Respond(0xA0, new byte[] { 0x10, 0x00, 0x04, 0x00 }, Int32Header(0xCB, ConnectionId), ByteHeader(0x4A, _target.ToByteArray(bigEndian: true)));
                return;
            }
            if (!_connected || (headers.ContainsKey(0xCB) && ReadUInt32(headers[0xCB]) != ConnectionId))
            {
                Respond(0xD3);
                return;
            }

            switch (opcode)
            {
                case 0x81:
                    _connected = false;
                    Respond(0xA0);
                    break;
                case 0x85:
                    SetPath(packet[3], headers);
                    break;
                case 0x83:
                    Get(headers);
                    break;
                case 0x82:
                    Put(headers);
                    break;
                // Only the final-bit opcodes are handled: a Put or Get spread over several packets
                // (0x02, 0x03) or an Abort gets Not Implemented (0xD1) in this stub, where an OBEX
                // server accepts them.
                default:
                    Respond(0xD1);
                    break;
            }
        }

        private void SetPath(byte flags, Dictionary<byte, byte[]> headers)
        {
            var name = Name(headers);
            if ((flags & 0x01) != 0)
                _folder.RemoveAt(_folder.Count - 1);
            else if (string.IsNullOrEmpty(name))
                _folder = new List<string>();
            else if (KnownFolders.Contains(string.Join("/", _folder.Append(name))))
                _folder.Add(name);
            else
            {
                Respond(0xC4);
                return;
            }
            Respond(0xA0);
        }

        private static readonly string[] KnownFolders = { "telecom", "telecom/msg", "telecom/msg/inbox", "telecom/msg/outbox", "telecom/msg/sent", "telecom/msg/deleted", "telecom/msg/draft" };

        private void Get(Dictionary<byte, byte[]> headers)
        {
            if (RefusesPhonebook && _target == PhonebookTarget)
            {
                Respond(0xD3);
                return;
            }
            var type = Text(headers, 0x42);
            if (type == null && _pendingBody.Count > 0)
            {
                SendNextBodyPart();
                return;
            }

            var parameters = AppParameters(headers);
            string body;
            switch (type)
            {
                // The application parameters are not read for a phonebook pull, so the whole
                // object is sent even when the client asks only for the size (MaxListCount 0) or
                // for a range of entries, unlike a PBAP server.
                case "x-bt/phonebook":
                    if (!Objects.TryGetValue(CurrentFolder + "/" + Name(headers), out body))
                    {
                        Respond(0xC4);
                        return;
                    }
                    break;
                case "x-bt/message":
                    var message = Messages.FirstOrDefault(m => m.Handle == Name(headers));
                    if (message == null)
                    {
                        Respond(0xC4);
                        return;
                    }
                    body = message.ToBMessage();
                    break;
                case "x-bt/MAP-msg-listing":
                    body = Listing(Name(headers), parameters);
                    break;
                // The folder listing is always empty in this stub, whatever subfolders the current
                // folder has.
                case "x-obex/folder-listing":
                    body = "<folder-listing version=\"1.0\"></folder-listing>";
                    break;
                default:
                    Respond(0xC0);
                    return;
            }

            var bytes = Encoding.UTF8.GetBytes(body);
            for (var i = 0; i < bytes.Length; i += BodyChunk)
                _pendingBody.Enqueue(bytes.Skip(i).Take(BodyChunk).ToArray());
            if (_pendingBody.Count == 0)
                _pendingBody.Enqueue(Array.Empty<byte>());
            SendNextBodyPart();
        }

        private void SendNextBodyPart()
        {
            var part = _pendingBody.Dequeue();
            if (_pendingBody.Count > 0)
                Respond(0x90, ByteHeader(0x48, part));
            else
                Respond(0xA0, ByteHeader(0x49, part));
        }

        private string Listing(string folder, Dictionary<byte, byte[]> parameters)
        {
            var mask = parameters.TryGetValue(0x10, out var m) ? ReadUInt32(m) : 0;
            var offset = parameters.TryGetValue(0x02, out var o) ? (o[0] << 8) | o[1] : 0;
            var max = Math.Min(PageSize, parameters.TryGetValue(0x01, out var x) ? (x[0] << 8) | x[1] : 1024);
            var messages = Messages.Where(msg => msg.Folder == folder).Skip(offset).Take(max);
            return "<MAP-msg-listing version=\"1.0\">" + string.Concat(messages.Select(msg => msg.ToListingEntry(mask))) + "</MAP-msg-listing>";
        }

        private void Put(Dictionary<byte, byte[]> headers)
        {
            var parameters = AppParameters(headers);
            switch (Text(headers, 0x42))
            {
                case "x-bt/MAP-NotificationRegistration":
                    // Only the switch is recorded; this stub opens no notification connection back
                    // to the client, as a MAP server does once notifications are turned on.
                    NotificationsOn = parameters[0x0E][0] == 1;
                    Respond(0xA0);
                    break;
                case "x-bt/messageStatus":
                    var message = Messages.FirstOrDefault(m => m.Handle == Name(headers));
                    if (message == null || parameters[0x17][0] != 0)
                    {
                        Respond(0xC4);
                        return;
                    }
                    message.Read = parameters[0x18][0] == 1;
                    Respond(0xA0);
                    break;
                case "x-bt/message":
                    var pushed = PhoneMessage.FromBMessage(Encoding.UTF8.GetString(headers[0x49]), Name(headers));
                    if (pushed == null || PushResponse != 0xA0)
                    {
                        Respond(pushed == null ? (byte)0xC0 : PushResponse);
                        return;
                    }
                    Messages.Add(pushed);
                    Respond(0xA0, ByteHeader(0x01, Encoding.BigEndianUnicode.GetBytes(pushed.Handle + "\0")));
                    break;
                default:
                    Respond(0xC0);
                    break;
            }
        }

        private void Respond(byte code, params byte[][] parts)
        {
            var content = parts.SelectMany(p => p).ToArray();
            var length = 3 + content.Length;
            Send(new[] { code, (byte)(length >> 8), (byte)length }.Concat(content).ToArray());
        }

        /// <summary>Splits OBEX headers by the two high bits of their id: text and bytes carry a length, then one byte and four byte values.</summary>
        public static Dictionary<byte, byte[]> ParseHeaders(byte[] packet, int start)
        {
            var headers = new Dictionary<byte, byte[]>();
            var i = start;
            while (i < packet.Length)
            {
                var id = packet[i];
                int size;
                int skip;
                switch (id >> 6)
                {
                    case 3: size = 4; skip = 1; break;
                    case 2: size = 1; skip = 1; break;
                    default: size = ((packet[i + 1] << 8) | packet[i + 2]) - 3; skip = 3; break;
                }
                headers[id] = packet.Skip(i + skip).Take(size).ToArray();
                i += skip + size;
            }
            return headers;
        }

        private static Dictionary<byte, byte[]> AppParameters(Dictionary<byte, byte[]> headers)
        {
            var parameters = new Dictionary<byte, byte[]>();
            if (!headers.TryGetValue(0x4C, out var data))
                return parameters;
            for (var i = 0; i < data.Length; i += 2 + data[i + 1])
                parameters[data[i]] = data.Skip(i + 2).Take(data[i + 1]).ToArray();
            return parameters;
        }

        private static string Name(Dictionary<byte, byte[]> headers) =>
            headers.TryGetValue(0x01, out var name) ? Encoding.BigEndianUnicode.GetString(name).TrimEnd('\0') : null;

        private static string Text(Dictionary<byte, byte[]> headers, byte id) =>
            headers.TryGetValue(id, out var text) ? Encoding.ASCII.GetString(text).TrimEnd('\0') : null;

        private static uint ReadUInt32(byte[] data) => (uint)((data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3]);

        public static byte[] ByteHeader(byte id, byte[] data) =>
            new[] { id, (byte)((data.Length + 3) >> 8), (byte)(data.Length + 3) }.Concat(data).ToArray();

        public static byte[] Int32Header(byte id, uint value) =>
            new[] { id, (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    /// <summary>A text message held by the phone, as it lists it and as a bMessage.</summary>
    public class PhoneMessage
    {
        private static int _nextHandle = 0x4000;

        public string Handle { get; set; } = (_nextHandle++).ToString("X16");
        public string Folder { get; set; } = "inbox";
        public string Number { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public DateTime Time { get; set; }
        public bool Read { get; set; }

        private bool Outgoing => Folder != "inbox";

        public string ToListingEntry(uint mask)
        {
            bool Wanted(uint bit) => mask == 0 || (mask & bit) != 0;
            // Attributes are written only for the mask bits 0x02 to 0x40, 0x1000 and 0x2000, so
            // subject (0x01), size (0x80) and the other attributes a MAP server lists are never
            // present, even when asked for.
            var entry = new StringBuilder($"<msg handle=\"{Handle}\"");
            if (Wanted(0x02)) entry.Append($" datetime=\"{Time:yyyyMMddTHHmmss}\"");
            if (Wanted(0x04)) entry.Append($" sender_name=\"{(Outgoing ? "" : Name)}\"");
            if (Wanted(0x08)) entry.Append($" sender_addressing=\"{(Outgoing ? "" : Number)}\"");
            if (Wanted(0x10)) entry.Append($" recipient_name=\"{(Outgoing ? Name : "")}\"");
            if (Wanted(0x20)) entry.Append($" recipient_addressing=\"{(Outgoing ? Number : "")}\"");
            if (Wanted(0x40)) entry.Append(" type=\"SMS_GSM\"");
            if (Wanted(0x1000)) entry.Append($" read=\"{(Read ? "yes" : "no")}\"");
            if (Wanted(0x2000)) entry.Append($" sent=\"{(Folder == "sent" ? "yes" : "no")}\"");
            return entry.Append(" />").ToString();
        }

        public string ToBMessage()
        {
            var content = $"BEGIN:MSG\r\n{Text}\r\nEND:MSG\r\n";
            return "BEGIN:BMSG\r\nVERSION:1.0\r\nSTATUS:" + (Read ? "READ" : "UNREAD") + "\r\nTYPE:SMS_GSM\r\nFOLDER:telecom/msg/" + Folder + "\r\n" +
                   $"BEGIN:VCARD\r\nVERSION:2.1\r\nN:{Name}\r\nTEL:{Number}\r\nEND:VCARD\r\n" +
                   $"BEGIN:BENV\r\nBEGIN:BBODY\r\nCHARSET:UTF-8\r\nLENGTH:{Encoding.UTF8.GetByteCount(content)}\r\n{content}END:BBODY\r\nEND:BENV\r\nEND:BMSG\r\n";
        }

        /// <summary>Reads a pushed bMessage: the recipient from the envelope's vCard and the text of BBODY, whose LENGTH must count its content exactly.</summary>
        public static PhoneMessage FromBMessage(string bMessage, string folder)
        {
            var envelope = bMessage.IndexOf("BEGIN:BENV\r\n", StringComparison.Ordinal);
            var tel = bMessage.IndexOf("\r\nTEL:", envelope, StringComparison.Ordinal);
            var lengthAt = bMessage.IndexOf("\r\nLENGTH:", StringComparison.Ordinal);
            var contentAt = bMessage.IndexOf("BEGIN:MSG\r\n", StringComparison.Ordinal);
            if (envelope < 0 || tel < 0 || lengthAt < 0 || contentAt < 0)
                return null;
            var length = int.Parse(bMessage.Substring(lengthAt + 9, bMessage.IndexOf("\r\n", lengthAt + 9, StringComparison.Ordinal) - lengthAt - 9));
            var content = Encoding.UTF8.GetBytes(bMessage.Substring(contentAt));
            if (content.Length < length || !Encoding.UTF8.GetString(content, 0, length).EndsWith("\r\nEND:MSG\r\n", StringComparison.Ordinal))
                return null;
            var text = Encoding.UTF8.GetString(content, 11, length - 11 - 11);
            return new PhoneMessage
            {
                Folder = folder,
                Number = bMessage.Substring(tel + 6, bMessage.IndexOf("\r\n", tel + 6, StringComparison.Ordinal) - tel - 6),
                Text = text,
                Time = DateTime.Now,
                Read = true,
            };
        }
    }
}
