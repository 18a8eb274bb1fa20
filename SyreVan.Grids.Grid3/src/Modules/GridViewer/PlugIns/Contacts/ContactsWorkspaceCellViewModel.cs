/*
 * Workspace cell for the contacts plug-in, supplying phone and email symbols and moving the
 * editing field among Name, Phone and Email. In edit mode it builds its own core with a throwaway
 * contact, so editing the cell's layout never touches stored contacts.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.PlugIns.Contacts.WorkspaceCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
  public class ContactsWorkspaceCellViewModel : SymbolWorkspaceCellViewModel
  {
    public ISymbol PhoneSymbol
    {
      get { return new LibrarySymbol("[GRID3X]phone_up.wmf"); }
    }

    public ISymbol EmailSymbol
    {
      get { return new LibrarySymbol("[GRID3X]mail.wmf"); }
    }

    public ContactsWorkspaceCellViewModel(ContactsPlugIn plugIn, WorkspaceFabricationParameters parameters)
      : base(ContactsWorkspaceInfo.Instance, plugIn?.Core, parameters.WithEditModeText(ContactsWorkspaceInfo.Instance.EditModeText))
    {
    }

    protected override SymbolWorkspaceCore CreateEditModeSymbolWorkspaceCore(SyreVan.Text.TextProcessing.TextProcessor textProcessor)
    {
      // The contact has no manager and a fresh GUID id, so it is not tied to any stored contact.
      return new ContactsWorkspaceCore(textProcessor) { Contact = new ContactViewModel(null, System.Guid.NewGuid().ToString()) };
    }

    /// <summary>
    /// Steps the editing field one place forward or back, stopping at index 2 or 0 with no
    /// wrap-around.
    /// </summary>
    public void IncrementEditingField(bool forward)
    {
      var core = (ContactsWorkspaceCore)Core;
      if (forward && core.EditingFieldIndex < 2)
      {
        core.EditingField += 1;
      }
      if (!forward && core.EditingFieldIndex > 0)
      {
        core.EditingField -= 1;
      }
    }
  }
}
