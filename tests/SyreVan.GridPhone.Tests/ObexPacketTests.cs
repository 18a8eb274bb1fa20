/*
 * Tests OBEX packet building and reading at the byte level: the connect, MAP and PBAP request
 * layouts, header parsing in ObexResponse, reassembly in ObexBuffer from a link that delivers
 * bytes in pieces, and joining of continue responses. Header ids follow OBEX, where the top two
 * bits of an id give its format: 00 is Unicode text and 01 bytes, both with a two-byte length, 10
 * is a single byte and 11 four bytes.
 */
using System;
using System.Linq;
using System.Text;
using BluetoothPhone;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.PhoneBookAccessProfile;

namespace SyreVan.GridPhone.Tests
{
    public class ObexPacketTests
    {
        [Fact]
        public void AConnectRequestCarriesVersionPacketSizeAndTheTargetServiceBigEndian()
        {
            var bytes = ObexProtocol.CreateConnectionRequest(FakeObexPhone.MessageAccessTarget, "MAP").ToBytes();

            // The connect opcode 0x80 comes first, then a two-byte big-endian length whose high
            // byte is 0 because the request is under 256 bytes, then version 0x10, flags 0 and
            // maximum packet size 0xFFFE.
            Assert.Equal(new byte[] { 0x80, 0x00, (byte)bytes.Length, 0x10, 0x00, 0xFF, 0xFE }, bytes.Take(7));
            var headers = FakeObexPhone.ParseHeaders(bytes, 7);
            // Target (0x46) carries the service UUID in big-endian order; Guid.ToByteArray()
            // without that flag writes the first three fields little-endian.
            Assert.Equal(FakeObexPhone.MessageAccessTarget.ToByteArray(bigEndian: true), headers[0x46]);
        }

        [Fact]
        public void AMessageListingRequestCarriesItsApplicationParameters()
        {
            var request = MAP.CreateGetMessageListingRequest(5, MessageFolderType.Sent, MAMask.type | MAMask.read, maxMessageCount: 20, offset: 300);
            var bytes = request.ToBytes();

            // 0x83 is Get with the final bit set, followed by the big-endian packet length.
            Assert.Equal(new byte[] { 0x83, (byte)(bytes.Length >> 8), (byte)bytes.Length }, bytes.Take(3));
            var headers = FakeObexPhone.ParseHeaders(bytes, 3);
            // ConnectionId 5 is written as four big-endian bytes.
            Assert.Equal(new byte[] { 0, 0, 0, 5 }, headers[0xCB]);
            Assert.Equal("x-bt/MAP-msg-listing\0", Encoding.ASCII.GetString(headers[0x42]));
            // Name (0x01) is UTF-16 big-endian and null-terminated, while Type (0x42) is
            // null-terminated ASCII.
            Assert.Equal("sent\0", Encoding.BigEndianUnicode.GetString(headers[0x01]));
            // maxMessageCount 20 and offset 300 appear as the two-byte big-endian values 0x00 0x14
            // and 0x01 0x2C.
            Assert.Equal(new byte[]
            {
                0x03, 1, 0x04,
                0x10, 4, 0x00, 0x00, 0x10, 0x40,
                0x13, 1, 0xFF,
                0x01, 2, 0x00, 20,
                0x02, 2, 0x01, 0x2C,
            }, headers[0x4C]);
        }

        [Fact]
        public void APhonebookRequestAsksForVCard30WithTheSelectedProperties()
        {
            var headers = FakeObexPhone.ParseHeaders(PBAP.CreateGetPhonebookRequest(1, PhonebookRequestType.PullPhonebook, PSMask.FN | PSMask.TEL).ToBytes(), 3);

            Assert.Equal("pb.vcf\0", Encoding.BigEndianUnicode.GetString(headers[0x01]));
            Assert.Equal(new byte[] { 0x06, 8, 0, 0, 0, 0, 0, 0, 0, 0x82, 0x07, 1, 1, 0x04, 2, 0xFF, 0xFF }, headers[0x4C]);
        }

        [Fact]
        public void OneAndFourByteHeadersAreReadByTheirIdAndDoNotSpoilTheBody()
        {
            // 0xCB and 0xC3 each take four value bytes and 0x97 takes one. The parser must skip
            // exactly that many bytes to find the End-of-Body header after them.
            var content = new byte[] { 0xCB, 0, 0, 0, 9, 0xC3, 0, 0, 0, 5, 0x97, 0x01 }.Concat(FakeObexPhone.ByteHeader(0x49, Encoding.UTF8.GetBytes("hello"))).ToArray();

            var response = new ObexResponse(StatusCode.OK | StatusCode.Final, content);

            Assert.Equal(9, response.ConnectionId);
            Assert.Equal(new byte[] { 0, 0, 0, 5 }, response.GetHeader(ObexHeaderIdentifiers.Length));
            Assert.Equal("hello", response.GetBody());
        }

        [Fact]
        public void APacketArrivingInPiecesIsReadWholeOnceItsLastPieceIsThere()
        {
            // The packet is 17 bytes long: 3 header bytes plus a Body header of 3 + 11 bytes.
            var link = new PiecesLink { ReadChunk = 2 }; // the 3-byte header comes in pieces too
            var body = FakeObexPhone.ByteHeader(0x48, Encoding.UTF8.GetBytes("BEGIN:VCARD"));
            link.Push(new byte[] { 0x90, 0, (byte)(body.Length + 3) }.Concat(body).ToArray());
            var buffer = new ObexBuffer();

            var reads = 0;
            byte code;
            byte[] data;
            // Each false return means more bytes are needed; the bound stops a reader that never
            // completes from hanging the test.
            while (!buffer.ReadFullObexPacket(link, out code, out data))
                Assert.True(++reads < 10);

            // 0x90 is the Continue response code with the final bit set.
            Assert.Equal(0x90, code);
            Assert.Equal(body, data);
            // The reader takes exactly the packet's bytes and leaves nothing behind.
            Assert.False(link.DataAvailable);
        }

        [Fact]
        public void ContinueResponsesAreJoinedIntoOneBody()
        {
            // A Body (0x48) piece sent with Continue, followed by End-of-Body (0x49) sent with OK.
            var first = new ObexResponse(StatusCode.Continue | StatusCode.Final, FakeObexPhone.ByteHeader(0x48, Encoding.UTF8.GetBytes("BEGIN:")));
            var last = new ObexResponse(StatusCode.OK | StatusCode.Final, FakeObexPhone.ByteHeader(0x49, Encoding.UTF8.GetBytes("VCARD")));

            Assert.True(first.IsContinue(false));
            Assert.False(last.IsContinue(false));
            Assert.True(last.IsSuccess(false));
            // Any other final code, here 0x44, does not count as success.
            Assert.False(new ObexResponse(StatusCode.Final | (StatusCode)0x44).IsSuccess(false));
            Assert.Equal("BEGIN:VCARD", first.ContinueAppend(last).GetBody());
        }

        /// <summary>
        /// A FakePhoneLink that the test pushes raw bytes into and that ignores whatever is sent to
        /// it.
        /// </summary>
        private class PiecesLink : FakePhoneLink
        {
            public void Push(byte[] data) => Send(data);

            protected override void Received(byte[] data)
            {
            }
        }
    }
}
