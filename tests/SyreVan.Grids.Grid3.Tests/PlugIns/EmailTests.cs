/*
 * Checks that an email cell sends mail through the test mail server, and that mail the server
 * delivers reaches the email message store and is announced in the log. It sets the user's email
 * settings to a custom provider and the test account before opening the grids. It reaches the
 * server through the connector registered in the global service container. It then polls for each
 * asynchronous step in turn: the mail is sent, the stored copy is marked sent, the reply arrives
 * as unread, and the notification appears.
 */
using System.Linq;
using System.Threading.Tasks;
using MailServer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class EmailTests
    {
        private const string Account = "sample@example.org";

        [Fact]
        public async Task AnEmailWrittenGoesToTheMailServerAndMailArrivingIsShownAndAnnounced()
        {
            // Reading Root is done only for its side effect, so that the program fixture is set up
            // before GridApp's user settings are read.
            _ = ProgramFixture.Root;
            var settings = GridApp.User.Settings.EmailSettings;
            settings.EmailProvider = EmailProvider.Custom;
            settings.EmailAddress = Account;
            using var grids = await OpenAsync("Email", Grid("Start", Special("Workspace", "Email"), Special("LiveCell", "Email.Messages"),
                Button("Mail Ann", Command("Email.SendNow", ("name", "Ann"), ("address", "ann@example.org"), ("message", TextParameter("Lunch at one?"))))));
            // The cast expects the registered connector to be a MailConnector, whose Server keeps
            // the sent mail and can deliver new mail.
            var server = ((MailConnector)ServiceContainer.GlobalInstance.GetService<IEmailConnectorService>()).Server;
            var mails = GridApp.UserMessages.GetManager("Email");

            grids.Touch("Mail Ann");

            Phones.WaitUntil(() => server.Sent.Any(m => m.Body == "Lunch at one?"), "Sending");
            var sent = server.Sent.Single(m => m.Body == "Lunch at one?");
            Assert.Equal((Account, "ann@example.org", "Lunch at one?"), (sent.From, sent.To.Single(), sent.Subject));
            // The stored message must carry the server copy's id, which ties the entry to the mail
            // that was just sent.
            Phones.WaitUntil(() => mails.GetMessages().Any(m => m.Id == sent.Id && m.Status == MessageStatus.Sent), "The email marked sent");

            // The reply is addressed to the test account, so it should arrive in this user's
            // store.
            server.Deliver(Account, "ann@example.org", "Re: Lunch at one?", "Yes, see you there");

            Phones.WaitUntil(() => mails.GetMessages().Any(m => m.PlainText == "Yes, see you there" && m.Status == MessageStatus.Unread), "Receiving");
            // The announcement is checked only through the fixture's log text.
            Phones.WaitUntil(() => ProgramFixture.Log.ToString().Contains("Notification: New email from ann@example.org"), "The announcement");
        }
    }
}
