/*
 * Describes the jump command that closes the grid set and shows Grid explorer. It is marked as not
 * a valid grid command and runs synchronously and blocking. Instance hands out one shared
 * definition, created on first read.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Settings;

public class GridExplorerCommandDefinition : CommandDefinition
{
    private static GridExplorerCommandDefinition _instance;

    public static GridExplorerCommandDefinition Instance => _instance ?? (_instance = new GridExplorerCommandDefinition());

    private GridExplorerCommandDefinition() {}

    public override string ID => "Settings.GridExplorer";

    public override bool IsJumpCommand => true;

    public override string DisplayName => StringTranslator.T("Grid explorer", "Settings");

    /// <summary>
    /// Reuses DisplayDescription as the short text.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;

    public override string DisplayDescription => StringTranslator.T("Close the grid set and show Grid explorer.", "Settings");

    public override CommandCategory Category => CommandCategories.Grid3;

    public override bool IsValidGridCommand => false;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return(CommandExecutionType.SynchronousSingleActivationBlocking);
    }

    /// <summary>
    /// Yields two symbol names in a fixed order and ignores the language argument.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "explorer.wmf";
        yield return "gridexplorer.wmf";
    }
}
