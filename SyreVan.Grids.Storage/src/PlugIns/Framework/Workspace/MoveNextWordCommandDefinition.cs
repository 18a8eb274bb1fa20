/*
 * Holds the metadata for the next-word cursor command as one lazily created object. The metadata
 * is its ID, translated display texts, category, auto-repeat permission, execution type and the
 * symbol file used to draw it.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MoveNextWordCommandDefinition : CommandDefinition
{
    private static MoveNextWordCommandDefinition _instance;
    /// <summary>
    /// The private constructor and this lazily set static field give callers outside the class one
    /// shared object.
    /// </summary>
    public static MoveNextWordCommandDefinition Instance => _instance ??= new MoveNextWordCommandDefinition();

    /// <summary>
    /// The ID stays a constant string, while the display texts below go through StringTranslator.T
    /// each time they are read.
    /// </summary>
    public override string ID => "Action.NextWord";
    public override string DisplayName => StringTranslator.T("Next word", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the next word.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the next word in the writing area.", "Workspace");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        // Runs only when the caller enumerates the result, and yields exactly one name.
        yield return "word_next.wmf";
    }

    private MoveNextWordCommandDefinition() { }
}
