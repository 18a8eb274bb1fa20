/*
 * Describes the "Sms.Messages" live cell, a list-type cell that shows SMS messages. It has a wide
 * thumbnail and a caption the user cannot edit. One shared Instance is created when the class is
 * initialised.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms.LiveCells;

public class MessagesLiveCellInfo : LiveCellInfoDefinitionBase
{
    public static readonly MessagesLiveCellInfo Instance = new MessagesLiveCellInfo();

    private MessagesLiveCellInfo() { }

    public override string CellSubType => "Sms.Messages";

    public override string DisplayName => StringTranslator.T("SMS cell", "Live Cell Types");

    public override string ShortDescription => StringTranslator.T("Displays SMS messages from your mobile phone.", "Live Cell Types");

    public override string LongDescription => StringTranslator.T("Displays SMS messages from your mobile phone.", "Live Cell Types");

    public override CommandCategory Category => CommandCategories.Sms;
    
    /// <summary>
    /// A negative value, lower than the 8 used by the unread-messages live cell type.
    /// </summary>
    public override int SortOrder => -2;

    public override bool HasWideThumbnail => true;

    public override LiveCellType LiveCellType => LiveCellType.List;

    public override bool IsCaptionEditable => false;
}
