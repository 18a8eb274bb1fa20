/*
 * Describes the screen-brightness live cell type and links it to the set-brightness command
 * through Commands. Alongside that command, the cell supplies its subtype key, texts, symbol and
 * sort order. Its single instance is created eagerly.
 */
namespace SyreVan.Grids.Storage.PlugIns.Settings.LiveCells;

using System.Collections.Generic;
using Framework.SpecialCells;
using Grid3.Common;
using Grid3.Extensions;
using Symbols;
using Translation;

public class ScreenBrightnessLiveCellInfo : LiveCellInfoDefinitionBase
{
    public static readonly ScreenBrightnessLiveCellInfo Instance = new();

    private ScreenBrightnessLiveCellInfo()
    {
    }
    public override string CellSubType => "Settings.ScreenBrightness";
    public override string DisplayName => StringTranslator.T("Brightness", "Live Cell Types");
    public override string ShortDescription => StringTranslator.T("Displays the screen brightness level.", "Live Cell Types");
    public override string LongDescription => StringTranslator.T("Displays the screen brightness level.", "Live Cell Types");
    public override CommandCategory Category => CommandCategories.Grid3Device;
    public override ISymbol Image => new LibrarySymbol("[GRID3X]brightness.wmf");
    public override bool IsCaptionEditable => true;
    /// <summary>
    /// Sort order 10; the linked command uses sort index 11.
    /// </summary>
    public override int SortOrder => 10;
    /// <summary>
    /// Yields the lazily created command singleton, so every enumeration returns the same object.
    /// </summary>
    public override IEnumerable<CommandDefinition> Commands
    {
        get
        {
            yield return ScreenBrightnessCommandDefinition.Instance;
        }
    }
}
