/*
 * Describes an eye gaze live cell for reduced infrared mode. Its descriptions and its single
 * command come from the illumination toggle command definition, so the cell and the toggle share
 * one description text and the toggle's shared instance.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Access.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

/// <summary>
/// Definition of a live cell that toggles the reduced infrared illumination mode.
/// </summary>
public class SetIlluminationModeLiveCellInfo : LiveCellInfoDefinitionBase
{
    private SetIlluminationModeLiveCellInfo() { }

    public static readonly SetIlluminationModeLiveCellInfo Instance = new();
    public override bool SymbolizeCommandPreview => true;

    public override ISymbol Image => new LibrarySymbol("[GRID3X]ir_low.wmf");

    public override string CellSubType => "Settings.IlluminationMode";
    public override CommandCategory Category => CommandCategories.AccessEyeGaze;

    public override string DisplayName => StringTranslator.T("Reduced infrared mode", "Settings");

    /// <summary>
    /// Both descriptions resolve to the toggle's LowIRDescription.
    /// </summary>
    public override string ShortDescription => LongDescription;

    public override string LongDescription => SetIlluminationModeToggleCommandDefinition.LowIRDescription;

    public override IEnumerable<CommandDefinition> Commands
    {
        get
        {
            // A fresh one-element array is returned on each read, holding the toggle's Instance.
            return new[] { SetIlluminationModeToggleCommandDefinition.Instance };
        }
    }
}
