/*
 * Tests MessageAccessConnection against a FakeObexPhone holding three messages: two in the inbox
 * and one sent. Separate tests cover the listing parser, the event-report path and bMessage
 * building. Operations run through Pump.Run, and each test checks both what the connection returns
 * and what the fake phone recorded or changed.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using BluetoothPhone;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.Utils;
using SyreVan.GridPhone.VCard;

namespace SyreVan.GridPhone.Tests
{
    public class MessageTests : IDisposable
    {
        private readonly FakeObexPhone _phone = new FakeObexPhone(FakeObexPhone.MessageAccessTarget);
        private readonly MessageAccessConnection _map;

        public MessageTests()
        {
            _phone.Messages.Add(new PhoneMessage { Handle = "0400000000000001", Name = "Ann Smith", Number = "+447700900123", Text = "Running late", Time = new DateTime(2024, 3, 1, 8, 30, 0), Read = true });
            _phone.Messages.Add(new PhoneMessage { Handle = "0400000000000002", Name = "", Number = "+447700900999", Text = "Your parcel is on its way", Time = new DateTime(2024, 3, 1, 9, 0, 5) });
            _phone.Messages.Add(new PhoneMessage { Handle = "0400000000000003", Folder = "sent", Name = "Ann Smith", Number = "+447700900123", Text = "OK", Time = new DateTime(2024, 3, 1, 8, 31, 0), Read = true });
            _map = new MessageAccessConnection(_phone, CancellationToken.None);
            Pump.Until(_map, () => _map.ConnectionStatus == GridPhoneStatus.Connected);
        }

        public void Dispose() => _map.Dispose();

        [Fact]
        public void TheInboxIsListed()
        {
            var result = Pump.Run(_map, _map.GetMessages(MessageFolderType.Inbox, CancellationToken.None));

            Assert.True(result.Success);
            // Only the inbox messages come back, in listing order. The second has no name, so its
            // contact is its number, and it is unread because Read was left unset.
            Assert.Equal(new[]
            {
                ("0400000000000001", "Ann Smith", "+447700900123", new DateTime(2024, 3, 1, 8, 30, 0), true, SmsType.Incoming),
                ("0400000000000002", "+447700900999", "+447700900999", new DateTime(2024, 3, 1, 9, 0, 5), false, SmsType.Incoming),
            }, result.Messages.Select(m => (m.Handle, m.Contact, m.Number, m.Timestamp, m.IsRead, m.SmsType)));
            // "85" is the SetPath request, and it leaves the phone's current folder at
            // telecom/msg.
            Assert.Contains("85", _phone.Requests);
            Assert.Equal("telecom/msg", _phone.CurrentFolder);
        }

        [Fact]
        public void AListingWithAMessageOf64KBOrMoreAndAttachmentsOver255BytesIsRead()
        {
            // A size of 70000 does not fit in 16 bits and an attachment_size of 300 does not fit
            // in a byte, yet the listing must still parse.
            var listing = Encoding.UTF8.GetBytes("<MAP-msg-listing version=\"1.0\"><msg handle=\"0400000000000005\" datetime=\"20240301T100000\" sender_addressing=\"+447700900123\" type=\"MMS\" size=\"70000\" attachment_size=\"300\" /></MAP-msg-listing>");
            // 0x49 is the OBEX End-of-Body header, so the listing arrives as the body of a single
            // final OK response.
            var response = new ObexResponse(StatusCode.OK | StatusCode.Final, FakeObexPhone.ByteHeader(0x49, listing));

            var messages = SmsMessageParser.Parse(response.DeserialiseBody<MessageListingList>(), MessageFolderType.Inbox);

            Assert.Equal(new[] { "0400000000000005" }, messages.Select(m => m.Handle));
        }

        [Fact]
        public void AMessageIsReadInFull()
        {
            Assert.Equal("Your parcel is on its way", Pump.Run(_map, _map.RequestFullSmsText("0400000000000002", CancellationToken.None)));
        }

        [Fact]
        public void ATextIsSentAsABMessageToTheOutbox()
        {
            var result = Pump.Run(_map, _map.SendMessage("+447700900123", "On my way, café at 5?", CancellationToken.None));

            var sent = _phone.Messages.Last();
            Assert.True(result.Success);
            // The id returned is the handle the phone gave to the stored message.
            Assert.Equal(sent.Handle, result.MsgId);
            // The text, including the non-ASCII é, must arrive unchanged in the outbox.
            Assert.Equal(("outbox", "+447700900123", "On my way, café at 5?"), (sent.Folder, sent.Number, sent.Text));
        }

        [Fact]
        public void ATextThePhoneRefusesComesBackWithItsStatus()
        {
            _phone.PushResponse = 0xC3; // forbidden, final

            var result = Pump.Run(_map, _map.SendMessage("+447700900123", "Hello", CancellationToken.None));

            // 0xC3 splits into the Final bit and 0x43, which the result keeps as its status;
            // nothing is stored, so the count stays at three.
            Assert.Equal(StatusCode.Final | (StatusCode)0x43, result.Status);
            Assert.Equal(3, _phone.Messages.Count);
        }

        [Fact]
        public void AMessageIsMarkedRead()
        {
            Assert.True(Pump.Run(_map, _map.SetMessageStatusRead("0400000000000002", CancellationToken.None)));
            Assert.True(_phone.Messages[1].Read);
        }

        [Fact]
        public void StatusOfAllFoldersIsReadPageByPage()
        {
            // With one message per listing page, reading the status takes several requests to
            // cover the whole set.
            _phone.PageSize = 1;

            var result = Pump.Run(_map, _map.GetMessagesStatus(CancellationToken.None));

            Assert.True(result.Success);
            // Handles are sorted because their order across folders is not checked; only the
            // message in the sent folder is marked IsSent.
            Assert.Equal(new[] { "0400000000000001", "0400000000000002", "0400000000000003" }, result.Messages.Select(m => m.Handle).OrderBy(h => h));
            Assert.Equal(new[] { false, false, true }, result.Messages.OrderBy(m => m.Handle).Select(m => m.IsSent));
        }

        [Fact]
        public void NotificationsAreSwitchedOnAndAPushedEventBecomesAMessageNotification()
        {
            Assert.True(Pump.Run(_map, _map.SendNotificationRegistration(true, CancellationToken.None)));
            Assert.True(_phone.NotificationsOn);

            // The phone's notification client then pushes its event report to the PC's OBEX server.
            var report = Encoding.UTF8.GetBytes("<MAP-event-report version=\"1.0\"><event type=\"NewMessage\" handle=\"0400000000000004\" folder=\"TELECOM/MSG/INBOX\" msg_type=\"SMS_GSM\" /></MAP-event-report>");
            // Builds a Put request by hand: ConnectionId 1 as a four-byte header, a
            // null-terminated Type naming the MAP event report, an application-parameters header,
            // and the report itself as End-of-Body.
            var content = FakeObexPhone.Int32Header(0xCB, 1)
                .Concat(FakeObexPhone.ByteHeader(0x42, Encoding.ASCII.GetBytes("x-bt/MAP-event-report\0")))
                .Concat(FakeObexPhone.ByteHeader(0x4C, new byte[] { 0x0F, 1, 0 }))
                .Concat(FakeObexPhone.ByteHeader(0x49, report)).ToArray();
            var link = new PushLink();
            // 0x82 is Put with the final bit set. The two big-endian length bytes count the 3-byte
            // packet header plus all the headers.
            link.Push(new byte[] { 0x82, (byte)((content.Length + 3) >> 8), (byte)(content.Length + 3) }.Concat(content).ToArray());

            // ReadFullObexPacket hands back the opcode and the bytes after the 3-byte header, and
            // ObexRequest then parses those bytes.
            Assert.True(new ObexBuffer().ReadFullObexPacket(link, out var code, out var data));
            var request = new ObexRequest((ObexOperationCode)code, data);
            // The ?. leaves the event null if the body cannot be read as a report.
            var notification = new MessageEventArgs(request.DeserialiseBody<ObexMAPEventReport>()?.Event);

            Assert.Equal(ObexOperationCode.Put, request.Operation);
            Assert.Equal((MessageEvent.NewMessage, "0400000000000004"), (notification.MessageEvent, notification.MessageHandle));
        }

        [Fact]
        public void ANotificationServerThatCannotListenIsDisconnected()
        {
            // No Bluetooth radio here: the server's listener cannot start, so its accept task faults.
            using var listener = new MessageNotificationListener(_map, InTheHand.Net.BluetoothAddress.Parse("00:1A:7D:DA:71:13"), CancellationToken.None);
            // Waits until the listener leaves Connecting, whichever state it ends in.
            Pump.Until(_map, () => listener.ConnectionStatus != GridPhoneStatus.Connecting);

            Assert.Equal(GridPhoneStatus.Disconnected, listener.ConnectionStatus);
        }

        [Fact]
        public void ABMessageIsBuiltWithCrLfLinesAndTheLengthOfItsContent()
        {
            var text = VCardMsg.CreateBMSG("+447700900123", "hi").ToString();

            Assert.Equal("BEGIN:BMSG\r\nVERSION:1.0\r\nTYPE:SMS_GSM\r\nFOLDER:OUTBOX\r\nBEGIN:BENV\r\nBEGIN:VCARD\r\nVERSION:2.1\r\nTEL:+447700900123\r\nEND:VCARD\r\n" +
                         "BEGIN:BBODY\r\nCHARSET:UTF-8\r\nLENGTH:24\r\nBEGIN:MSG\r\nhi\r\nEND:MSG\r\nEND:BBODY\r\nEND:BENV\r\nEND:BMSG\r\n", text);
            // LENGTH counts UTF-8 bytes from BEGIN:MSG through the CRLF after END:MSG: 9+2+2+2+7+2
            // = 24. Non-ASCII text would count more bytes than characters.
            Assert.Equal(24, Encoding.UTF8.GetByteCount("BEGIN:MSG\r\nhi\r\nEND:MSG\r\n"));
        }

        /// <summary>
        /// A FakePhoneLink that the test pushes raw bytes into and that ignores whatever is sent to
        /// it, so ObexBuffer can be fed a ready-made packet.
        /// </summary>
        private class PushLink : FakePhoneLink
        {
            public void Push(byte[] data) => Send(data);

            protected override void Received(byte[] data)
            {
            }
        }
    }
}
