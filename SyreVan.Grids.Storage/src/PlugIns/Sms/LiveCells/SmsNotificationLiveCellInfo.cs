/*
 * Describes the "Sms.Notifications" live cell, which shows how many SMS messages are unread. It
 * has an editable caption and sort order 8, and keeps the live-cell type and thumbnail settings of
 * LiveCellInfoDefinitionBase. One shared Instance is created when the class is initialised.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Sms.LiveCells;

public class SmsNotificationLiveCellInfo : LiveCellInfoDefinitionBase
{
    public static readonly SmsNotificationLiveCellInfo Instance = new SmsNotificationLiveCellInfo();

    private SmsNotificationLiveCellInfo() { }

    public override string CellSubType => "Sms.Notifications";

    public override string DisplayName => StringTranslator.T("Unread SMS messages", "Live Cell Types");

    public override string ShortDescription => StringTranslator.T("Indicates how many SMS messages are unread.", "Live Cell Types");

    public override string LongDescription => StringTranslator.T("Indicates how many SMS messages are unread.", "Live Cell Types");
     
    public override CommandCategory Category => CommandCategories.Sms;

    public override int SortOrder => 8;

    public override bool IsCaptionEditable => true;
}
