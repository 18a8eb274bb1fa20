/*
 * Describes the command that puts the cursor at the start of the writing area, as one shared
 * object. It has an ID, translated texts, an editing category, an execution type and one symbol
 * file, and no auto-repeat override.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MoveStartCommandDefinition : CommandDefinition
{
    private static MoveStartCommandDefinition _instance;
    public static MoveStartCommandDefinition Instance => _instance ??= new MoveStartCommandDefinition();

    /// <summary>
    /// The ID reads DocumentStart while the class is named MoveStart. Renaming the class leaves
    /// this returned string unchanged.
    /// </summary>
    public override string ID => "Action.DocumentStart";
    public override string DisplayName => StringTranslator.T("Start of text", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the start of the text.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the start of the writing area.", "Workspace");
    /// <summary>
    /// Unlike every other move command shown, this one does not override IsValidAutoRepeatCommand,
    /// so the base class value applies.
    /// </summary>
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Yields a single name, the same for every language.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "document_start.wmf";
    }

    private MoveStartCommandDefinition() { }
}
