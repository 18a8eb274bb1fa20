/*
 * Saves and restores the contact under edit and its editing field, so a contacts plug-in can be
 * rebuilt with the same contact and field.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
  public class ContactsPlugInState : WorkspacePlugInState<ContactsPlugIn>
  {
    public string ContactId { get; set; }
    public ContactField EditingField { get; set; }

    protected override void OnCopyFrom(ContactsPlugIn plugIn)
    {
      ContactId = plugIn.Core.Contact.Id;
      EditingField = plugIn.Core.EditingField;
    }

    protected override void OnApplyTo(ContactsPlugIn plugIn)
    {
      // The contact is opened before the field is set, because EditContact replaces Core.Contact.
      plugIn.EditContact(ContactId);
      plugIn.Core.EditingField = EditingField;
    }
  }
}
