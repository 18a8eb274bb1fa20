/*
 * Describes the next-sentence cursor command as one shared object. It carries a fixed ID, display
 * texts read through StringTranslator.T, the workspace editing category, an auto-repeat flag of
 * true and one symbol name.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MoveNextSentenceCommandDefinition : CommandDefinition
{
    private static MoveNextSentenceCommandDefinition _instance;
    /// <summary>
    /// Filled lazily on the first read; the private constructor below keeps outside code from
    /// making a second object.
    /// </summary>
    public static MoveNextSentenceCommandDefinition Instance => _instance ??= new MoveNextSentenceCommandDefinition();

    public override string ID => "Action.NextSentence";
    public override string DisplayName => StringTranslator.T("Next sentence", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the next sentence.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the next sentence in the writing area.", "Workspace");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    /// <summary>
    /// Every call returns the same execution type, whatever the parameters hold.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        // The language argument does not change the single file name yielded.
        yield return "sentence_next.wmf";
    }

    private MoveNextSentenceCommandDefinition() { }
}
