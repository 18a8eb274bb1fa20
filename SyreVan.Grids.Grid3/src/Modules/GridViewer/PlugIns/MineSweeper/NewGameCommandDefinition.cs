/*
 * Defines the minesweeper new-game command as a single instance created on first access. The base
 * supplies the texts, the Grid3 category, user-interface execution, the new-game symbol and hiding
 * from the browser. Because the base's symbol method is sealed, subclasses share that symbol, and
 * this subclass sets only the ID.
 */
using SyreVan.Grids.Grid3.Framework.Resources;
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

public class NewGameCommandDefinition : NewGameCommandDefinitionBase
{
    private static NewGameCommandDefinition _instance;
    
    public static NewGameCommandDefinition Instance => _instance ?? (_instance = new NewGameCommandDefinition());
    
    public override string ID => "MineSweeper.NewGame";
    
    private NewGameCommandDefinition()
    {
    }
}

public abstract class NewGameCommandDefinitionBase : SyreVan.Grids.Storage.Grid3.Common.CommandDefinition
{
    public override string DisplayName => "New game";
    
    public override string DisplayDescription => "Start a new game.";
    
    public override string DisplayShortDescription => "Start a new game.";
    
    public override CommandCategory Category => CommandCategories.Grid3;
    
    /// <summary>
    /// The result is the same for every parameter set.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.UserInterface;
    }
    
    public override bool IsDisplayedInBrowser => false;
    
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return MineSweeperConstants.Symbols.NewGame.SymbolReference.SymbolId;
    }
}
