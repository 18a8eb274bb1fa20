/*
 * Holds the description of the command that moves the cursor back one word. The object is shared
 * and lazily created, and carries the ID, translated texts, editing category, auto-repeat flag,
 * execution type and a single symbol file.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;


public class MovePreviousWordCommandDefinition : CommandDefinition
{
    private static MovePreviousWordCommandDefinition _instance;
    /// <summary>
    /// The first access constructs the object; every later access returns it.
    /// </summary>
    public static MovePreviousWordCommandDefinition Instance => _instance ??= new MovePreviousWordCommandDefinition();

    public override string ID => "Action.PreviousWord";
    public override string DisplayName => StringTranslator.T("Previous word", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the previous word.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the previous word in the writing area.", "Workspace");
    /// <summary>
    /// True, so this command may auto-repeat, as the other word, sentence, line, letter and
    /// paragraph moves here also allow.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed override whose result does not depend on the language argument.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "word_previous.wmf";
    }

    private MovePreviousWordCommandDefinition() { }
}
