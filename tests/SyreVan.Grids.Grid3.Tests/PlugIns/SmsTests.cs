using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class SmsTests
    {
        [Fact]
        public async Task TextsOnThePhoneShowAndATextWrittenIsSentThroughThePhone()
        {
            var phone = Phones.Connect(p => p.Receive("+447700900123", "Running late", new DateTime(2024, 3, 1, 8, 30, 0)));
            using var grids = await OpenAsync("Sms", Grid("Start", Special("Workspace", "Sms"), Special("LiveCell", "Sms.Messages"),
                Button("Text Ann", Command("Sms.SendNow", ("number", "+447700900123"), ("message", "On my way")))));

            var texts = GridApp.UserMessages.GetManager("Sms");
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.PlainText == "Running late"), "The phone's inbox");
            var received = texts.GetMessages().Single(m => m.PlainText == "Running late");
            Assert.Equal(("+447700900123", MessageStatus.Unread), (received.Sender, received.Status));

            grids.Touch("Text Ann");

            Phones.WaitUntil(() => phone.Messages.Any(m => m.Folder == MessageFolderType.Sent), "Sending");
            var sent = phone.Messages.Single(m => m.Folder == MessageFolderType.Sent).Message;
            Assert.Equal(("+447700900123", "On my way"), (sent.Number, sent.Text));
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.Id == sent.Handle && m.Status == MessageStatus.Sent), "The text marked sent");
        }

        [Fact]
        public async Task ATextThePhoneRefusesIsTriedOnceMoreThenMarkedFailed()
        {
            var phone = Phones.Connect(p => p.CanSend = false);
            using var grids = await OpenAsync("Sms", Grid("Start", Special("Workspace", "Sms"),
                Button("Text Ann", Command("Sms.SendNow", ("number", "+447700900123"), ("message", "On my way")))));
            var texts = GridApp.UserMessages.GetManager("Sms");

            grids.Touch("Text Ann");
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.PlainText == "On my way" && m.Id.EndsWith("[SendAttempted]")), "A first attempt");
            phone.Receive("+447700900123", "Where are you?");
            Phones.WaitUntil(() => texts.GetMessages().Any(m => m.PlainText == "On my way" && m.Status == MessageStatus.Failed), "A second attempt");

            Assert.DoesNotContain(phone.Messages, m => m.Folder == MessageFolderType.Sent);
            Assert.True(Guid.TryParse(texts.GetMessages().Single(m => m.PlainText == "On my way").Id, out _));
        }
    }
}
