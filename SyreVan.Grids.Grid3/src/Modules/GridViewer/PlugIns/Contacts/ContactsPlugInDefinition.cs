/*
 * Describes the contacts plug-in: its ID, the workspace and auto-content cells it offers, its
 * command handler and which plug-in sets include it. It creates ContactsPlugIn instances, passing
 * on any saved state.
 */
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Contacts.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Contacts.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
  public class ContactsPlugInDefinition : PlugInDefinitionBase<ContactsPlugIn>
  {
    public override string ID => "Contacts";

    public ContactsPlugInDefinition()
      : base()

    {
      RegisterWorkspace(ContactsWorkspaceInfo.Instance, (plugIn, parameters) => new ContactsWorkspaceCellViewModel(plugIn, parameters));
      RegisterAutoContentCell(ContactsAutoContentInfo.Instance, ContactsAutoContentSource.CreateSampleContent, () => new ContactsAutoContentSource(this));
      // No source factory is given here; ContactsPlugIn builds this source with itself in
      // CreateAutoContentSource.
      RegisterAutoContentCell(ContactPicturesAutoContentInfo.Instance, ContactPicturesAutoContentSource.CreateSampleContent);
      CommandHandler = new ContactsCommandHandler(this);
    }

    public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
    {
      // The state must be a ContactsPlugInState or null, since any other type makes this cast
      // throw.
      return new ContactsPlugIn(this, gridViewer, (ContactsPlugInState)plugInState);
    }

    public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.MedicareBionics | EnabledPlugInSet.Medicare;
  }
}
