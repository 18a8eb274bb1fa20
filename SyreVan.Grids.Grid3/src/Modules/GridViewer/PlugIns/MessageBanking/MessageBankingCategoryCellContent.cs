/*
 * Cell content for one entry in the category listing, holding the path that selecting it navigates
 * to. The two factories differ in caption, folder symbol and sort order. The Up cell gets 0, so it
 * precedes child folders at 1, while recording cells use 2.
 */
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

class MessageBankingCategoryCellContent: MediaCellContentBase
{
    public static MessageBankingCategoryCellContent CreateParentCategoryCellContent(string category)
    {
        return new MessageBankingCategoryCellContent(category, StringTranslator.T("Up", "Auto Content"), new LibrarySymbol("[GRID3X]folder_up.wmf"), 0);
    }

    public static MessageBankingCategoryCellContent CreateChildCategoryCellContent(string category, string caption)
    {
        return new MessageBankingCategoryCellContent(category, caption, new LibrarySymbol("[GRID3X]folder_recording.wmf"), 1);
    }
    
    private MessageBankingCategoryCellContent(string category, string caption, ISymbol symbol, int sortOrder): base(caption, symbol)
    {
        Category = category;
        SortOrder = sortOrder;
    }

    /// <summary>
    /// The full delimited path, not the caption. It is passed unchanged into the selection command.
    /// </summary>
    public string Category { get; }
    
    public override bool IsAutoContentNavigator => true;
}
