/*
 * Runs the Sms plug-in against a simulated phone. Each test connects the phone through Phones,
 * opens a grid set whose buttons run Sms commands, and touches those buttons. Both sides work
 * asynchronously, so the test then polls two stores with Phones.WaitUntil: the phone's message
 * store, read through Phones.Read, and the program's Sms message manager. The first test reads a
 * received two-line text and sends a reply. The second test sends a text that the phone refuses
 * and waits for it to be marked failed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class SmsTests
    {
        [Fact]
        public async Task ATwoLineTextOnThePhoneIsReadInItsConversationAndATextWrittenIsSentThroughThePhone()
        {
            // The setup callback puts one received text on the phone before the program connects,
            // with CRLF between its two lines.
            var phone = Phones.Connect(p => p.Receive("+447700900201", "Call me back\r\nwhen you can", DateTime.Now));
            using var grids = await OpenAsync("Sms", Grid("Start", Special("Workspace", "Sms"), Special("LiveCell", "Sms.Messages"),
                Button("Ann's texts", Command("Sms.SelectContact", ("number", "+447700900201"))),
                Button("Text Ann", Command("Sms.SendNow", ("number", "+447700900201"), ("message", "On my way")))));
            var texts = GridApp.UserMessages.GetManager("Sms");
            // Touching the contact before the inbox reaches the manager could open an empty
            // conversation, so the test waits for it first.
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.Sender == "+447700900201"), "The phone's inbox");

            grids.Touch("Ann's texts");

            var conversation = Assert.IsType<MessagesViewModel>(grids.Window.Viewer.PlugInManager.GetPlugIn<SmsPlugIn>().ContentStack.CurrentContent);
            // The CRLF from the phone is expected back joined by Environment.NewLine.
            Assert.Equal("Call me back" + Environment.NewLine + "when you can", conversation.CurrentItem.Model.PlainText);

            grids.Touch("Text Ann");

            // The phone's store is always read inside Phones.Read, with phone.Messages passed
            // first, both while waiting and when taking the sent text.
            Phones.WaitUntil(() => Phones.Read(phone.Messages, () => phone.Messages.Messages.Any(m => m.Text == "On my way")), "Sending");
            var sent = Phones.Read(phone.Messages, () => phone.Messages.Messages.Single(m => m.Text == "On my way"));
            Assert.Equal(("outbox", "+447700900201"), (sent.Folder, sent.Number));
            // The phone's Handle for the sent text is what the program keeps as the message Id, so
            // this ties the two stores together.
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.Id == sent.Handle && m.Status == MessageStatus.Sent), "The text marked sent");
        }

        [Fact]
        public async Task ATextThePhoneRefusesIsTriedOnceMoreThenMarkedFailed()
        {
            var phone = Phones.Connect(p => p.Messages.PushResponse = 0xC3); // forbidden
            using var grids = await OpenAsync("Sms", Grid("Start", Special("Workspace", "Sms"),
                Button("Text Ann", Command("Sms.SendNow", ("number", "+447700900202"), ("message", "Stuck in traffic"))),
                Button("Text Ann again", Command("Sms.SendNow", ("number", "+447700900202"), ("message", "Are you there?")))));
            var texts = GridApp.UserMessages.GetManager("Sms");

            grids.Touch("Text Ann");
            // The first push is recognised by the start of the request line recorded on the phone.
            Phones.WaitUntil(() => Phones.Read(phone.Messages, () => phone.Messages.Requests.Any(r => r.StartsWith("82 x-bt/message"))), "A first attempt");
            grids.Touch("Text Ann again"); // the program tries what waits to go again when another text is written
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.PlainText == "Stuck in traffic" && m.Status == MessageStatus.Failed), "A second attempt");

            // The failed text keeps a Guid Id, because no phone handle was ever given to it.
            Assert.True(Guid.TryParse(texts.GetMessages().Single(m => m.PlainText == "Stuck in traffic").Id, out _));
            // Every push was refused, so nothing was stored on the phone.
            Assert.Empty(Phones.Read(phone.Messages, () => phone.Messages.Messages.ToList()));
        }
    }
}
