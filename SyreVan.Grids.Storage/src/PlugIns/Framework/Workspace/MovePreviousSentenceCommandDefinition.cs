/*
 * Defines the previous-sentence cursor command as a singleton. It gives a constant ID, translated
 * display texts, the workspace editing category, permission to auto-repeat and one symbol, and it
 * leaves execution to other code.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MovePreviousSentenceCommandDefinition : CommandDefinition
{
    private static MovePreviousSentenceCommandDefinition _instance;
    /// <summary>
    /// Built on the first read of Instance and reused from then on; the constructor is private, so
    /// outside code cannot make another.
    /// </summary>
    public static MovePreviousSentenceCommandDefinition Instance => _instance ??= new MovePreviousSentenceCommandDefinition();

    public override string ID => "Action.PreviousSentence";
    public override string DisplayName => StringTranslator.T("Previous sentence", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the previous sentence.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the previous sentence in the writing area.", "Workspace");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    /// <summary>
    /// The same synchronous, non-blocking, single-activation type is returned for any parameters.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed; the language passed in does not change the one name yielded.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "sentence_previous.wmf";
    }

    private MovePreviousSentenceCommandDefinition() { }
}
