/*
 * Auto Content source that lists the user's contacts as cells. Each cell produces a command
 * carrying that contact's id.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Contacts.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Grid3;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;

public class ContactsAutoContentSource : ContactsAutoContentSourceBase
{
    public static CellContentBase CreateSampleContent(int index)
    {
        // Placeholder contact that has only a translated, numbered display name.
        return new ContactCellContent(new Contact
        {
            DisplayName = string.Format(T("Contact {0}", "Auto Content"), index)
        });
    }

    public override AutoContentInfoDefinitionBase CellInfo
    {
        get => ContactsAutoContentInfo.Instance;
    }

    public ContactsAutoContentSource(IPlugInDefinition plugInDefinition)
        : base(null)
    {
    }

    protected override Command GetCommand(ContactCellContent cellContent)
    {
        // Only the contact's Id is passed; the command must resolve the contact itself.
        Command cmd = new Command(ContactAutoContentCommandDefinition.Instance);
        ContactAutoContentCommandDefinition.SetContactId(cmd.Parameters, cellContent.Model.Id);
        return cmd;
    }
}
