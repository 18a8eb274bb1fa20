/*
 * Keeps one contact under edit in Core and moves between contacts of the store chosen by the
 * definition's ID. The constructor restores saved state or opens the first contact by caption.
 * Every switch through EditContact turns the old contact's indicator off and the new one's on, so
 * only the selected contact's auto-content cell shows as active. Deleting marks the contact, moves
 * to the next one by caption and then saves; a grid change saves the field being edited.
 */
using System;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns.Contacts;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
  public class ContactsPlugIn : SymbolWorkspacePlugIn<ContactsWorkspaceCore>
  {
    internal ContactManager ContactManager
    {
      get { return GridApp.UserContacts.GetManager(Definition.ID); }
    }

    protected override AutomaticCapitalisation AutomaticCapitalisation
    {
      get
      {
        // Any EditingField value other than Name, Phone or Email throws here.
        switch (Core.EditingField)
        {
          case ContactField.Name:
            return AutomaticCapitalisation.Word;
          case ContactField.Phone:
          case ContactField.Email:
            return AutomaticCapitalisation.Off;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    public ContactsPlugIn(IPlugInDefinition definition, GridViewer gridViewer, ContactsPlugInState plugInState)
      : base(definition, gridViewer)
    {
      // Core.PlugIn must be set before Core.Contact
      Core.PlugIn = this;

      if (plugInState != null)
      {
        plugInState.ApplyTo(this);
      }
      else
      {
        // With no saved state the contact whose caption sorts first is opened; an empty store
        // gives null, which starts a new contact.
        EditContact(ContactManager.Contacts.OrderBy(c => c.Caption).Select(c => c.Model.Id).FirstOrDefault());
      }
    }

    protected override IWorkspacePlugInState CreatePlugInState()
    {
      return new ContactsPlugInState();
    }

    protected override AutoContentSource CreateAutoContentSource(string autoContentType)
    {
      if (autoContentType == "Contacts.Contacts")
      {
        return new ContactsAutoContentSource(Definition);
      }
      if (autoContentType == "Contacts.Pictures")
      {
        return new ContactPicturesAutoContentSource(this);
      }
      // Auto-content types other than these two get no source.
      return null;
    }

    protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
    {
      base.OnGridChanged(gridChangedEventArgs);

      // Saving the edited field on every grid change keeps typed text from being lost when the
      // user leaves the grid.
      Core.SaveContactField();
    }

    internal static CommandDefinitionIndicatorStateKey<string> CreateIndicatorStateKey(string id)
    {
      // The key matches contact auto-content commands whose contact id parameter equals id.
      return new CommandDefinitionIndicatorStateKey<string>(
        ContactAutoContentCommandDefinition.Instance,
        c => ContactAutoContentCommandDefinition.GetContactId(c.Parameters),
        id
      );
    }

    public void DeleteContact()
    {
      var contact = Core.Contact;
      contact.IsDeleted = true;

      // SkipWhile drops every caption that sorts at or before the deleted name, picking the next
      // one: with Ann, Bob, Cat, deleting Bob opens Cat, while deleting Cat gives null and a new
      // contact.
      var id = ContactManager.Contacts.OrderBy(c => c.Caption).SkipWhile(c => c.Caption.CompareTo(contact.DisplayName) < 1).Select(c => c.Model.Id).FirstOrDefault();
      EditContact(id);
      ContactManager.Save(new[] { contact });
    }

    public void EditContact(string id)
    {
      if (Core.Contact != null)
      {
        GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(Core.Contact.Id), IndicatorStatus.OffCommandSuccess,
          null);
      }

      // A null id becomes a fresh GUID, which is how a new contact gets its id.
      id = id ?? Guid.NewGuid().ToString();
      Core.Contact = new ContactViewModel(ContactManager, id);
      GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(id), IndicatorStatus.OnCommandSuccess, null);
    }

    public void EditContact(string address, ContactAddressType addressType, string cacheId)
    {
      // A contact already in this store holding the address is opened as it stands.
      var contact = ContactManager.Resolve(address, addressType, null);
      if (contact != null)
      {
        EditContact(contact.Model.Id);
        return;
      }

      // Otherwise a new contact is started and prefilled with the address; other address types set
      // no field.
      EditContact(null);

      switch (addressType)
      {
        case ContactAddressType.Phone:
          Core.Contact.Phone = address;
          break;
        case ContactAddressType.Email:
          Core.Contact.Email = address;
          break;
      }

      // The contact cache named by cacheId is searched for the same address, so its image and
      // display name can be copied onto the new contact and saved.
      contact = GridApp.UserContacts.GetManager(cacheId).Resolve(address, addressType, null);
      if (contact != null)
      {
        Core.Contact.Image = new ContactSymbol(contact.Image);
        Core.SetText(contact.Model.DisplayName);
        Core.SaveContactField();
      }
    }
  }
}
