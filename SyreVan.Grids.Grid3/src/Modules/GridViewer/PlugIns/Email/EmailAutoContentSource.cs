/*
 * Supplies email-address contacts for auto-content cells. The base class supplies the stored
 * contacts, and this source adds the partners of the message being replied to that have no saved
 * contact. Each cell's command toggles that contact's address as a recipient. When a plug-in is
 * given, a change to its reply-to message is routed into the base change handling, and the
 * subscription is removed again on dispose.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.PlugIns.Email.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

public class EmailAutoContentSource : ContactsAutoContentSourceBase
{
    private ContactManager _contactManager;
    private EmailPlugIn _plugIn;

    public static CellContentBase CreateSampleContent(int index)
    {
        return new ContactCellContent(new Contact()
        {
            DisplayName = string.Format(StringTranslator.T("Email contact {0}", "Auto Content"), index)
        });
    }

    public override AutoContentInfoDefinitionBase CellInfo => EmailContactsAutoContentInfo.Instance;

    public EmailAutoContentSource(IPlugInDefinition plugInDefinition, EmailPlugIn plugIn = null) :
        base(ContactAddressType.EmailAddress)
    {
        // The contact manager for this plug-in definition's ID decides whether a reply partner
        // already counts as a known contact.
        _contactManager = GridApp.UserContacts.GetManager(plugInDefinition.ID);
        _plugIn = plugIn;

        if (_plugIn != null)
            _plugIn.ReplyToChanged += OnReplyToChanged;
    }

    protected override void OnDispose()
    {
        if (_plugIn != null)
            _plugIn.ReplyToChanged -= OnReplyToChanged;

        base.OnDispose();
    }

    private void OnReplyToChanged(object sender, System.EventArgs e)
    {
        // Treats a reply-to change as if the contact collection itself had changed, passing null
        // event args to the base handler.
        OnContactsCollectionChanged(this, null);
    }

    protected override IEnumerable<ContactCellContent> GetAdditionalContacts(ObservableCollection<ContactCellContent> contacts)
    {
        // Without a plug-in there is no reply-to message, so no extra contacts are yielded at all.
        var replyTo = _plugIn == null ? null : _plugIn.ReplyTo;

        if (replyTo != null)
        {
            foreach (var messageRecipient in ConversationsViewModelBase.GetPartners(replyTo, _plugIn.ContactManager))
            {
                // Only partners whose address resolves to no saved email contact get a new unsaved
                // contact, built from the bare address.
                if (_contactManager.Resolve(messageRecipient.Address, ContactAddressType.EmailAddress) == null)
                {
                    yield return new ContactCellContent(new Contact(null, messageRecipient.Address, null, ContactAddressType.EmailAddress, messageRecipient.Address));
                }
            }
        }
    }


    protected override Command GetCommand(ContactCellContent cellContent)
    {
        var command = new Command(ToggleContactCommandDefinition.Instance);
        ToggleContactCommandDefinition.SetContactAddress(command.Parameters, cellContent.Address);

        return command;
    }
}
