/*
 * Describes the two message banking auto content cell types, one listing categories and one
 * listing recorded messages. Each is a singleton built by its static initializer. Each names the
 * paging command used to move through its items: MoreCategoriesCommandDefinition for categories
 * and MoreRecordingsCommandDefinition for messages, whose AutoContentName values are "categories"
 * and "messages". Both cell types index their items by sort order.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;

public class MessageBankingCategoriesAutoContentCellInfo : AutoContentInfoDefinitionBase
{
    public static readonly MessageBankingCategoriesAutoContentCellInfo Instance = new MessageBankingCategoriesAutoContentCellInfo();

    private MessageBankingCategoriesAutoContentCellInfo() { }

    /// <summary>
    /// The categories cell uses the bare plug-in name as its subtype, while the recordings cell
    /// appends ".Recordings", which keeps the two types distinct.
    /// </summary>
    public override string CellSubType
    {
        get { return "MessageBanking"; }
    }

    public override string DisplayName
    {
        get { return "Category".T("Auto Content Cell Types"); }
    }

    public override string ShortDescription
    {
        get { return "Displays categories in your message bank.".T("Auto Content Cell Types"); }
    }

    public override string LongDescription
    {
        get { return "Displays categories in your message bank.\n\n".T("Auto Content Cell Types"); }
    }

    public override string CommandDescription
    {
        get { return "Select the message category.".T("Auto Content Cell Types"); }
    }

    public override CommandCategory Category
    {
        get { return CommandCategories.MessageBanking; }
    }

    /// <summary>
    /// Links this cell type to the paging command whose ID is "MessageBanking.MoreCategories".
    /// </summary>
    public override AutoContentPageCommandDefinition PageCommandDefinition
    {
        get { return MoreCategoriesCommandDefinition.Instance; }
    }

    public override AutoContentIndexing Indexing
    {
        get { return AutoContentIndexing.SortOrder; }
    }

    /// <summary>
    /// Uses the same folder_recording symbol that the All categories and Show category commands
    /// list in GetSymbolReferences; a new symbol is built on each read.
    /// </summary>
    public override Symbols.ISymbol Image
    {
        get { return new Symbols.LibrarySymbol("[GRID3X]folder_recording.wmf"); }
    }
}

public class MessageBankingRecordingsAutoContentCellInfo : AutoContentInfoDefinitionBase
{
    public static readonly MessageBankingRecordingsAutoContentCellInfo Instance = new MessageBankingRecordingsAutoContentCellInfo();

    private MessageBankingRecordingsAutoContentCellInfo() { }

    public override string CellSubType
    {
        get { return "MessageBanking.Recordings"; }
    }

    public override string DisplayName
    {
        get { return "Message".T("Auto Content Cell Types"); }
    }

    public override string ShortDescription
    {
        get { return "Displays messages in your message bank.".T("Auto Content Cell Types"); }
    }

    public override string LongDescription
    {
        get { return "Displays messages in your message bank.\n\nActivating a cell will write the message into the writing area.".T("Auto Content Cell Types"); }
    }

    /// <summary>
    /// Matches the action described in the second paragraph of LongDescription.
    /// </summary>
    public override string CommandDescription
    {
        get { return "Write the message into the writing area.".T("Auto Content Cell Types"); }
    }

    public override CommandCategory Category
    {
        get { return CommandCategories.MessageBanking; }
    }

    public override AutoContentPageCommandDefinition PageCommandDefinition
    {
        // Paging command with the ID "MessageBanking.MoreRecordings" and a SortIndex of -2.
        get { return MoreRecordingsCommandDefinition.Instance; }
    }

    public override AutoContentIndexing Indexing
    {
        get { return AutoContentIndexing.SortOrder; }
    }

    public override Symbols.ISymbol Image
    {
        get { return new Symbols.LibrarySymbol("[GRID3X]file_recording.wmf"); }
    }
}
