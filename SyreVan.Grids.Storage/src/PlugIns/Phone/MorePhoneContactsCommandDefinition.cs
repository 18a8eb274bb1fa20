/*
 * Defines the paging command for phone-contact auto content, supplying only its ID, phone
 * category, sort index and the translated name "phone contacts" to
 * AutoContentPageCommandDefinition.
 */
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;

public class MorePhoneContactsCommandDefinition : AutoContentPageCommandDefinition
{
    private static MorePhoneContactsCommandDefinition _instance;

    public static MorePhoneContactsCommandDefinition Instance => _instance ?? (_instance = new MorePhoneContactsCommandDefinition());

    public override string ID => "Phone.MoreContacts";
    public override int SortIndex => 2;
    public override SyreVan.Grids.Storage.Grid3.Common.CommandCategory Category => SyreVan.Grids.Storage.Grid3.Common.CommandCategories.Phone;
    /// <summary>
    /// Passed to the base class through this override as the name of the content this command
    /// pages.
    /// </summary>
    protected override string AutoContentName => StringTranslator.T("phone contacts", "Auto Content");

    private MorePhoneContactsCommandDefinition() { }
}
