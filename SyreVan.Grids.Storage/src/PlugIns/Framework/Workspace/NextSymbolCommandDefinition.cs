/*
 * Describes the command that changes the symbol shown for the word at the cursor. The description
 * tells the user to select it repeatedly to cycle through the choices. Like the other definitions,
 * it is a lazily built singleton with fixed metadata and one image file.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class NextSymbolCommandDefinition : CommandDefinition
{
    private static NextSymbolCommandDefinition _instance;
    /// <summary>
    /// Created on first read and shared afterwards; the constructor is private.
    /// </summary>
    public static NextSymbolCommandDefinition Instance => _instance ??= new NextSymbolCommandDefinition();

    public override string ID => "Action.NextSymbol";

    public override string DisplayName => StringTranslator.T("Next symbol", "Workspace");

    public override string DisplayShortDescription => StringTranslator.T("Change the symbol for the current word.", "Workspace");

    /// <summary>
    /// The long text asks the user to repeat the command to cycle symbols, which fits the
    /// auto-repeat flag being true below.
    /// </summary>
    public override string DisplayDescription => StringTranslator.T("Change the symbol for the word at the cursor in the writing area.  Select this command several times to cycle through available symbols.", "Workspace");

    public override bool IsValidAutoRepeatCommand => true;

    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed; yields one name whatever the language.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "symbol_next.wmf";
    }

    private NextSymbolCommandDefinition() { }
}
