/*
 * Tests PhonebookAccessConnection against a FakeObexPhone that serves vCard objects by path, and
 * tests the vCard and bMessage parsers on their own. Contacts and CallHistory are vCard 3.0 text
 * with CRLF line ends. The call history carries each call's type as a parameter of
 * X-IRMC-CALL-DATETIME and its time as the value.
 */
using System;
using System.Linq;
using System.Threading;
using BluetoothPhone;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.PhoneBookAccessProfile;
using SyreVan.GridPhone.VCard;

namespace SyreVan.GridPhone.Tests
{
    public class PhonebookTests
    {
        private const string Contacts =
            "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Ann Smith\r\nN:Smith;Ann;;;\r\nTEL;TYPE=CELL:+447700900123\r\nEND:VCARD\r\n" +
            "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Bob Jones\r\nN:Jones;Bob;;;\r\nTEL;TYPE=HOME:01632960001\r\nEND:VCARD\r\n" +
            "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Carol Émile\r\nN:Émile;Carol;;;\r\nTEL:07700900789\r\nEND:VCARD\r\n";

        /// <summary>
        /// The middle entry has an empty FN, which must come back as a null name.
        /// </summary>
        private const string CallHistory =
            "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Ann Smith\r\nTEL;TYPE=CELL:+447700900123\r\nX-IRMC-CALL-DATETIME;RECEIVED:20240301T083000\r\nEND:VCARD\r\n" +
            "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:\r\nTEL:+447700900999\r\nX-IRMC-CALL-DATETIME;MISSED:20240301T081500\r\nEND:VCARD\r\n" +
            "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Bob Jones\r\nTEL;TYPE=HOME:01632960001\r\nX-IRMC-CALL-DATETIME;DIALED:20240229T170205\r\nEND:VCARD\r\n";

        /// <summary>
        /// Returns only once the link reports Connected, so each test starts from a connected
        /// session; callers dispose it.
        /// </summary>
        private static PhonebookAccessConnection Connect(FakeObexPhone phone)
        {
            var pbap = new PhonebookAccessConnection(phone, CancellationToken.None);
            Pump.Until(pbap, () => pbap.ConnectionStatus == GridPhoneStatus.Connected);
            return pbap;
        }

        [Fact]
        public void ContactsAreReadFromThePhonebookInManyPackets()
        {
            // 64-byte body pieces and 50-byte reads spread the phonebook over several responses
            // and each packet over several reads.
            var phone = new FakeObexPhone(FakeObexPhone.PhonebookTarget) { BodyChunk = 64, ReadChunk = 50 };
            phone.Objects["telecom/pb.vcf"] = Contacts;
            using var pbap = Connect(phone);

            var contacts = Pump.Run(pbap, pbap.GetContacts(CancellationToken.None)).ToList();

            Assert.Equal(new[] { "Ann Smith: +447700900123", "Bob Jones: 01632960001", "Carol Émile: 07700900789" }, contacts.Select(c => c.ToString()));
            // The first four requests are Connect, a SetPath, a SetPath into telecom, and a Get
            // naming the x-bt/phonebook type and pb.vcf, which together match the telecom/pb.vcf
            // key.
            Assert.Equal(new[] { "80", "85", "85 telecom", "83 x-bt/phonebook pb.vcf" }, phone.Requests.Take(4));
        }

        [Fact]
        public void ContactsWithABlankLineBetweenThemAreAllRead()
        {
            var phone = new FakeObexPhone(FakeObexPhone.PhonebookTarget);
            // Adds an empty line after each card, which the parser must skip.
            phone.Objects["telecom/pb.vcf"] = Contacts.Replace("END:VCARD\r\n", "END:VCARD\r\n\r\n");
            using var pbap = Connect(phone);

            Assert.Equal(3, Pump.Run(pbap, pbap.GetContacts(CancellationToken.None)).Count());
        }

        [Fact]
        public void CallHistoryIsReadWithTypeAndTime()
        {
            var phone = new FakeObexPhone(FakeObexPhone.PhonebookTarget);
            phone.Objects["telecom/cch.vcf"] = CallHistory;
            using var pbap = Connect(phone);

            var calls = Pump.Run(pbap, pbap.GetCallLog(CancellationToken.None)).ToList();

            // The call type comes from the parameter after X-IRMC-CALL-DATETIME and the time from
            // yyyyMMddTHHmmss, here including 29 February 2024.
            Assert.Equal(new[]
            {
                (CallLogType.Received, "Ann Smith", "+447700900123", new DateTime(2024, 3, 1, 8, 30, 0)),
                (CallLogType.Missed, null, "+447700900999", new DateTime(2024, 3, 1, 8, 15, 0)),
                (CallLogType.Dialed, "Bob Jones", "01632960001", new DateTime(2024, 2, 29, 17, 2, 5)),
            }, calls.Select(c => (c.CallLogType, c.Name, c.Number, c.Timestamp)));
        }

        [Fact]
        public void APhonebookThePhoneDoesNotHaveGivesNoContacts()
        {
            var phone = new FakeObexPhone(FakeObexPhone.PhonebookTarget);
            using var pbap = Connect(phone);

            // With no telecom/pb.vcf object the result is empty and the link stays connected.
            Assert.Empty(Pump.Run(pbap, pbap.GetContacts(CancellationToken.None)));
            Assert.Equal(GridPhoneStatus.Connected, pbap.ConnectionStatus);
        }

        [Fact]
        public void NestedBlocksParseIntoATreeThatCanBeSearched()
        {
            var message = VCardMsgParser.Parse(new PhoneMessage { Name = "Smith;Ann", Number = "+447700900123", Text = "See you at 5" }.ToBMessage()).Single();

            Assert.Equal("BMSG", message.Id);
            // Only direct children are listed here; MSG sits deeper and is still found by Find.
            Assert.Equal(new[] { "VCARD", "BENV" }, message.Children.Select(c => c.Id));
            // Find takes a block id and then a property name; a missing property gives null.
            Assert.Equal("+447700900123", message.Find("VCARD", "TEL"));
            Assert.Equal("See you at 5", message.Find("MSG"));
            Assert.Null(message.Find("VCARD", "EMAIL"));
        }

        [Fact]
        public void ABlockThatIsNeverClosedGivesNothing()
        {
            // A BEGIN without a matching END yields no block at all.
            Assert.Empty(VCardMsgParser.Parse("BEGIN:VCARD\r\nFN:Ann Smith\r\n"));
        }

        [Fact]
        public void KnownPropertiesAreTakenFromVCardLines()
        {
            // Parameters after ';' are dropped from TEL, and TYPE=MISSED gives its value as the
            // type; the timestamp is kept as raw text.
            var properties = KnownProperty.ParseKnownProperties(new[] { "VERSION:3.0", "FN:Ann Smith", "TEL;TYPE=CELL:+447700900123", "X-IRMC-CALL-DATETIME;TYPE=MISSED:20240301T081500" });

            Assert.Equal("Ann Smith", properties[KnownProperty.NameId]);
            Assert.Equal("+447700900123", properties[KnownProperty.NumberId]);
            Assert.Equal("MISSED", properties[KnownProperty.TypeId]);
            Assert.Equal("20240301T081500", properties[KnownProperty.TimeStampId]);
        }
    }
}
