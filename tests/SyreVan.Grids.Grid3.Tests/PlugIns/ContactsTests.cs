/*
 * Tests of the contacts plug-in through PlugInGridSet grids. Editor builds a start grid with the
 * Contacts workspace, two contact list cells, editing buttons and any extra cells a test needs.
 * Each test makes contacts by touching New, a "Type …" button and the field buttons. It checks
 * them through GridApp.UserContacts' "Contacts" manager, the plug-in's text and the list captions.
 * Several tests connect a phone through Phones to reach calls and texts. Most tests end by
 * touching Delete so their contacts are removed from the user's data, which every test shares.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class ContactsTests
    {
        /// <summary>
        /// Any extra cells passed in go after the standard editor cells.
        /// </summary>
        private static (string, string) Editor(params string[] more) =>
            Grid("Start", new[]
            {
                Special("Workspace", "Contacts"), Special("AutoContent", "Contacts.Contacts"), Special("AutoContent", "Contacts.Contacts"),
                Button("New", Command("Contacts.New")), Button("Name", Command("Contacts.EditName")),
                Button("Phone", Command("Contacts.EditPhone")), Button("Email", Command("Contacts.EditEmail")),
                Button("Delete", Command("Contacts.Delete")),
            }.Concat(more).ToArray());

        /// <summary>
        /// The button's caption is "Type " followed by the text, and touching it inserts that text.
        /// </summary>
        private static string Type(string text) => Button("Type " + text, Command("Action.InsertText", ("text", TextParameter(text))));

        /// <summary>
        /// Reads the captions of the contact list cells, leaving out cells with no caption.
        /// </summary>
        private static string[] Listed(PlugInGridSet grids) =>
            grids.Window.Viewer.Grid.Cells.Where(c => c.Content.CellSubType == "Contacts.Contacts")
                .Select(c => c.Content.CaptionAndImageContent?.Caption).Where(c => c != null).ToArray();

        [Fact]
        public async Task AContactWrittenFieldByFieldIsSavedListedAndBroughtBackByTouchingIt()
        {
            // Every test uses its own grid set name and its own contact names, so contacts made by
            // one test are not mixed up with another's.
            using var grids = await OpenAsync("ContactsEdit", Editor(Type("Ann Vale"), Type("07700 900456"), Type("ann.vale@example.org")));
            var contacts = GridApp.UserContacts.GetManager("Contacts");

            grids.Touch("New");
            grids.Touch("Type Ann Vale");
            grids.Touch("Phone");
            grids.Touch("Type 07700 900456");
            grids.Touch("Email");
            grids.Touch("Type ann.vale@example.org");
            // The test relies on touching a field button to store what was typed for the field
            // before it, so the final Name stores the email.
            grids.Touch("Name");

            var saved = contacts.GetContacts().Where(c => c.DisplayName == "Ann Vale").ToArray();
            // One stored entry is expected per address. The phone number is stored without its
            // space: "07700 900456" becomes "07700900456".
            Assert.Equal(new[] { (ContactAddressType.Email, "ann.vale@example.org"), (ContactAddressType.Telephone, "07700900456") },
                saved.Select(c => (c.AddressType, c.Address)).OrderBy(a => a.AddressType));
            // The list updates in the background, so the test waits until the new name shows.
            Phones.WaitUntil(() => Listed(grids).Contains("Ann Vale"), "The contact listed");

            grids.Touch("New");
            var plugIn = grids.Window.Viewer.PlugInManager.GetPlugIn<ContactsPlugIn>();
            // New leaves the editor's text empty.
            Assert.Equal("", plugIn.GetText().Text);
            // Touching the listed name brings that contact back into the editor.
            grids.Touch("Ann Vale");
            Assert.Equal("Ann Vale", plugIn.GetText().Text);
            grids.Touch("Phone");
            Assert.Equal("07700900456", plugIn.GetText().Text);

            grids.Touch("Delete");
            Assert.DoesNotContain(contacts.GetContacts(), c => c.DisplayName == "Ann Vale");
        }

        [Fact]
        public async Task TheContactShownIsCalledTextedAndAddressedInANewEmail()
        {
            // The phone is connected before the grid opens.
            var phone = Phones.Connect();
            using var grids = await OpenAsync("ContactsReach", Editor(Type("Bo Reed"), Type("01632 960123"), Type("bo.reed@example.org"),
                Button("Call Bo", Command("Contacts.Phone"), Command("Phone.Call")), Button("Mail Bo", Command("Contacts.Email")), Button("Text Bo", Command("Contacts.Sms"))));
            grids.Touch("New");
            grids.Touch("Type Bo Reed");
            grids.Touch("Phone");
            grids.Touch("Type 01632 960123");
            grids.Touch("Email");
            grids.Touch("Type bo.reed@example.org");
            grids.Touch("Name");

            // "Call Bo" runs Contacts.Phone and then Phone.Call, in that order.
            grids.Touch("Call Bo");
            grids.Touch("Mail Bo");
            grids.Touch("Text Bo");

            // The call goes to the stored number, with the space removed.
            Phones.WaitUntil(() => phone.HandsFree.CallNumber == "01632960123", "The call");
            var email = grids.Window.Viewer.PlugInManager.GetPlugIn<EmailPlugIn>();
            Assert.Equal("bo.reed@example.org", Assert.Single(email.Recipients).Address);
            var texts = grids.Window.Viewer.PlugInManager.GetPlugIn<SmsPlugIn>().ContentStack.CurrentContent;
            Assert.Equal("01632960123", Assert.IsType<MessagesViewModel>(texts).GetContactAddress());
            // Ends the call before the contact is deleted.
            grids.Touch("Phone.HangUp");
            grids.Touch("Delete");
        }

        [Fact]
        public async Task APictureChosenForTheContactIsKeptWithItAndTheCrossAmongThePicturesTakesItAway()
        {
            using var grids = await OpenAsync("ContactsPicture", Editor(Type("Cy Moss"), Type("01632 960777"), Special("AutoContent", "Contacts.Pictures"),
                Button("Star", Command("Contacts.SelectPhoto", ("picture", "[GRID3X]star.wmf")))));
            var contacts = GridApp.UserContacts.GetManager("Contacts");
            // Reads the contact's current picture each time it is called, not once.
            string Picture() => contacts.GetContacts().Single(c => c.DisplayName == "Cy Moss").Image.SymbolReference;
            grids.Touch("New");
            grids.Touch("Type Cy Moss");
            grids.Touch("Phone");
            grids.Touch("Type 01632 960777");
            grids.Touch("Name");

            grids.Touch("Star");
            // The picture reference is stored with its prefix in lower case.
            Assert.Equal("[grid3x]star.wmf", Picture());

            // The test relies on the pictures cell's cross being at cell "4,1"; touching it clears
            // the picture.
            grids.Touch("4,1");
            Assert.Null(Picture());
            grids.Touch("Delete");
        }

        [Fact]
        public async Task TheContactsNumberIsQueuedAsTelephoneDigitsForTheEnvironmentControl()
        {
            // "+44 1632 #*" is expected to queue 4, 4, 1, 6, 3, 2, # and *; the plus sign and the
            // spaces add nothing to the queue.
            using var grids = await OpenAsync("ContactsDial", Editor(Type("Di Lane"), Type("+44 1632 #*"), Special("LiveCell", "EnvironmentControl"),
                Button("Queue Di", Command("Contacts.CopyContactToEnvironmentControlActionQueue"))));
            grids.Touch("New");
            grids.Touch("Type Di Lane");
            grids.Touch("Phone");
            grids.Touch("Type +44 1632 #*");
            grids.Touch("Name");

            grids.Touch("Queue Di");

            var queue = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).OfType<EnvironmentControlLiveCellViewModel>().Single();
            Assert.Equal(new[] { AccessoryAction.Digit4, AccessoryAction.Digit4, AccessoryAction.Digit1, AccessoryAction.Digit6, AccessoryAction.Digit3,
                AccessoryAction.Digit2, AccessoryAction.DigitHash, AccessoryAction.DigitStar }, queue.Actions.Cast<AccessoryActionQueueItemViewModel>().Select(a => a.Action));
            grids.Touch("Delete");
        }

        [Fact]
        public async Task AContactWithANameAloneIsKeptAndDeletingOneShowsTheNextByName()
        {
            using var grids = await OpenAsync("ContactsNames", Editor(Type("Ed Ash"), Type("Fay Bell")));
            var plugIn = grids.Window.Viewer.PlugInManager.GetPlugIn<ContactsPlugIn>();
            grids.Touch("New");
            grids.Touch("Type Ed Ash");
            // The second New stores Ed Ash with a name alone, and the third New below does the
            // same for Fay Bell.
            grids.Touch("New");
            grids.Touch("Type Fay Bell");
            grids.Touch("New");
            Phones.WaitUntil(() => Listed(grids).Contains("Ed Ash") && Listed(grids).Contains("Fay Bell"), "Both listed");

            grids.Touch("Ed Ash");
            grids.Touch("Delete");

            // Deleting Ed Ash shows the next contact by name, Fay Bell.
            Assert.Equal("Fay Bell", plugIn.GetText().Text);
            Assert.DoesNotContain(GridApp.UserContacts.GetManager("Contacts").GetContacts(), c => c.DisplayName == "Ed Ash");
            grids.Touch("Delete");
        }

        [Fact]
        public async Task TheContactBeingEditedIsStillShownAfterEditingTheGridSet()
        {
            using var grids = await OpenAsync("ContactsKept", Editor(Type("Hal Ives"), Type("Ida Jones")));
            grids.Touch("New");
            grids.Touch("Type Hal Ives");
            grids.Touch("New");
            grids.Touch("Type Ida Jones");
            grids.Touch("Name");

            // Switching to the editor and back to the viewer is expected to keep the contact being
            // edited.
            await grids.Window.MainWindow.SetActiveViewTypeAsync(ActiveViewType.Editor);
            await grids.Window.MainWindow.SetActiveViewTypeAsync(ActiveViewType.Viewer);

            Assert.Equal("Ida Jones", grids.Window.Viewer.PlugInManager.GetPlugIn<ContactsPlugIn>().GetText().Text);
            Phones.WaitUntil(() => Listed(grids).Contains("Hal Ives"), "Hal listed");
            grids.Touch("Hal Ives");
            // The first Delete removes Hal Ives. The second removes the contact shown next, Ida
            // Jones.
            grids.Touch("Delete");
            grids.Touch("Delete");
        }

        [Fact]
        public async Task ATextsSenderIsMadeAContactUnderTheNameThePhoneKnows()
        {
            // The phone knows a contact and has received a text from that contact's number.
            Phones.Connect(p =>
            {
                p.AddContact("Gus Hart", "+447700900555");
                p.Receive("+447700900555", "Back at six", System.DateTime.Now);
            });
            using var grids = await OpenAsync("ContactsSender", Editor(Special("LiveCell", "Sms.Messages"),
                Button("Gus's texts", Command("Sms.SelectContact", ("number", "+447700900555"))), Button("Add sender", Command("Sms.EditContact"))));
            var contacts = GridApp.UserContacts.GetManager("Contacts");
            // Waits until both the text and the phone's contact have reached the program.
            Phones.WaitUntil(() => GridApp.UserMessages.GetManager("Sms").GetMessages().Any(m => m.PlainText == "Back at six") &&
                GridApp.UserContacts.GetManager("Phone").Resolve("+447700900555", ContactAddressType.Telephone) != null, "The phone's text and contact");

            grids.Touch("Gus's texts");
            // Sms.EditContact on the selected conversation opens the sender in the contacts
            // editor, under the name the phone gives.
            grids.Touch("Add sender");

            var plugIn = grids.Window.Viewer.PlugInManager.GetPlugIn<ContactsPlugIn>();
            Assert.Equal("Gus Hart", plugIn.GetText().Text);
            Assert.Contains(contacts.GetContacts(), c => c.DisplayName == "Gus Hart" && c.Address == "+447700900555");
            grids.Touch("Delete");
        }
    }
}
