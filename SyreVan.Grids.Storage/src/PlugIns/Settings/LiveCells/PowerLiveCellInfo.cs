/*
 * Describes the battery live cell type under the subtype key "Settings.Power". It has the same
 * descriptions, category, symbol and editable caption as the battery-percentage cell but a
 * different display name. Its one instance is created eagerly.
 */
namespace SyreVan.Grids.Storage.PlugIns.Settings.LiveCells;

using Framework.SpecialCells;
using Grid3.Common;
using Grid3.Extensions;
using Symbols;
using Translation;

public class PowerLiveCellInfo : LiveCellInfoDefinitionBase
{
    public static readonly PowerLiveCellInfo Instance = new();

    private PowerLiveCellInfo()
    {
    }
    /// <summary>
    /// Only this key and the display name differ from the battery-percentage cell.
    /// </summary>
    public override string CellSubType => "Settings.Power";
    public override string DisplayName => StringTranslator.T("Battery", "Live Cell Types");
    public override string ShortDescription => StringTranslator.T("Displays battery charge remaining.", "Live Cell Types");
    public override string LongDescription => StringTranslator.T("Displays the battery charge remaining, and whether the battery is charging.", "Live Cell Types");
    public override CommandCategory Category => CommandCategories.Grid3Device;
    public override ISymbol Image => new LibrarySymbol("[GRID3X]battery.wmf");
    public override bool IsCaptionEditable => true;
}
