/*
 * Drives the phone plug-in against the simulated Bluetooth phone that Phones.Connect sets up:
 * dialling and hanging up, answering a ring, bringing the phone's contacts and call history into
 * the user's lists, and sending a text when the phone refuses its phonebook. Each test connects
 * first, because Connect disposes any earlier phone and logs the user in again. After each touch
 * the test waits on the shared line state or the phone's records, because the link answers
 * asynchronously.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class PhoneTests
    {
        /// <summary>
        /// Six cells, so PlugInGridSet.Grid lays them out in one row: columns = min(6, 6) = 6 and
        /// rows = (6 + 5) / 6 = 1.
        /// </summary>
        private static readonly (string, string)[] Dialler =
        {
            Grid("Start", Special("Workspace", "Phone"), Button("0", Command("Phone.DialZero")), Button("7", Command("Phone.DialSeven")),
                Button("Call", Command("Phone.Call")), Button("Answer", Command("Phone.AcceptCall")), Button("Hang up", Command("Phone.HangUp")))
        };

        /// <summary>
        /// Throws a TimeoutException carrying the program log if the line doesn't reach the state
        /// within ten seconds.
        /// </summary>
        private static void WaitForLine(PhoneLineState state) =>
            Phones.WaitUntil(() => GridApp.GridPhoneService.LineState == state, "The line " + state);

        [Fact]
        public async Task ANumberDialledIsCalledOnThePhoneAndHangingUpEndsTheCall()
        {
            var phone = Phones.Connect();
            using var grids = await OpenAsync("Phone", Dialler);

            grids.Touch("0");
            grids.Touch("7");
            grids.Touch("7");
            grids.Touch("Call");

            WaitForLine(PhoneLineState.OffHook);
            // The three digit touches build the number one digit at a time: 0, 7 and 7 give "077".
            Assert.Equal("077", phone.HandsFree.CallNumber);
            grids.Touch("Hang up");
            WaitForLine(PhoneLineState.OnHook);
            Assert.Null(phone.HandsFree.CallNumber);
        }

        [Fact]
        public async Task ARingingCallIsAnnouncedWithItsNumberAnsweredAndEnded()
        {
            var phone = Phones.Connect();
            using var grids = await OpenAsync("Phone", Dialler);

            phone.HandsFree.Ring("+447700900999");

            // The ring shows up only as a logged notification and as the line state; this search
            // covers the whole log, not just the part since a mark.
            Phones.WaitUntil(() => ProgramFixture.Log.ToString().Contains("Notification: +447700900999 is calling"), "The announcement");
            Assert.Equal(PhoneLineState.Ringing, GridApp.GridPhoneService.LineState);
            grids.Touch("Answer");
            WaitForLine(PhoneLineState.OffHook);
            Assert.Equal("+447700900999", phone.HandsFree.CallNumber);
            grids.Touch("Hang up");
            WaitForLine(PhoneLineState.OnHook);
            Assert.Null(phone.HandsFree.CallNumber);
        }

        [Fact]
        public void ThePhonesContactsAndCallHistoryComeIntoTheUsersPhoneLists()
        {
            // The callback runs before the simulated phone starts, so the contact and the missed
            // call are already there when the link first reads the phonebook and call history.
            Phones.Connect(p =>
            {
                p.AddContact("Hal Irwin", "+447700900321");
                p.AddCall("MISSED", "+447700900123", new DateTime(2024, 3, 1, 9, 0, 0));
            });

            var calls = GridApp.UserMessages.GetManager("Phone");
            Phones.WaitUntil(() => calls.GetMessages().Any(m => m.Sender == "+447700900123"), "The call history");
            var missed = calls.GetMessages().Single(m => m.Sender == "+447700900123");
            // A missed call is stored as a message with Failed status, and its text is the
            // plug-in's missed-call text.
            Assert.Equal((MessageStatus.Failed, PhoneLogLiveCellViewModel.MissedCallText), (missed.Status, missed.PlainText));
            Assert.Equal("Hal Irwin", GridApp.UserContacts.GetManager("Phone").Resolve("+447700900321", ContactAddressType.Telephone)?.Model.DisplayName);
        }

        [Fact]
        public async Task APhonebookThePhoneRefusesEndsTheRequestSoATextWrittenThenIsSent()
        {
            // The refusal is set before the phone starts; the test then only needs the text to
            // arrive at the phone's message service.
            var phone = Phones.Connect(p => p.Phonebook.RefusesPhonebook = true);
            using var grids = await OpenAsync("PhoneRefused", Grid("Start", Special("Workspace", "Sms"),
                Button("Text Ann", Command("Sms.SendNow", ("number", "+447700900123"), ("message", "No contacts then")))));

            grids.Touch("Text Ann");

            // The phone's message list is read under the service's lock through Phones.Read, so it
            // isn't read while the phone is adding to it.
            Phones.WaitUntil(() => Phones.Read(phone.Messages, () => phone.Messages.Messages.Any(m => m.Text == "No contacts then")), "Sending");
        }
    }
}
