/*
 * Defines the internal minesweeper flag toggle, described as choosing between clearing a cell and
 * placing a flag. Its texts are fixed, the long description repeats the short one, and it runs as
 * input with the flag symbol. It turns on the base toggle's temporary option, and the one instance
 * is created on first access.
 */
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Resources;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

public class ToggleFlagCommandDefinition : ToggleCommandDefinition
{
    public const string CommandID = "internal.minesweepertoggleflag";
    private static ToggleFlagCommandDefinition _instance;
    
    public static ToggleFlagCommandDefinition Instance => _instance ?? (_instance = new ToggleFlagCommandDefinition());
    
    public override string ID => CommandID;
    
    private ToggleFlagCommandDefinition()
    {
    }
    
    public override string DisplayName => "Flag";
    
    public override string DisplayShortDescription => "Choose whether to clear a cell or place a flag.";
    
    public override string DisplayDescription => DisplayShortDescription;
    
    protected override bool IncludeTemporaryOption => true;
    
    public override bool IsDisplayedInBrowser => false;
    
    public override CommandCategory Category => CommandCategories.Grid3;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.Input;
    }
    
    /// <summary>
    /// Sealed, so any subclass keeps the flag symbol.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return MineSweeperConstants.Symbols.Flag.SymbolReference.SymbolId;
    }
}
