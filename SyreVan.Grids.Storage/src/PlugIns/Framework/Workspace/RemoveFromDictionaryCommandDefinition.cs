/*
 * Describes the command that removes the word at the text cursor from the dictionary used for
 * prediction and spelling. It holds the ID, translated texts, editing category, execution type and
 * symbol as one lazily built object.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class RemoveFromDictionaryCommandDefinition : CommandDefinition
{
    private static RemoveFromDictionaryCommandDefinition _instance;
    /// <summary>
    /// The first read creates the object; later reads reuse it.
    /// </summary>
    public static RemoveFromDictionaryCommandDefinition Instance => _instance ??= new RemoveFromDictionaryCommandDefinition();

    public override string ID => "Action.RemoveFromDictionary";
    public override string DisplayName => StringTranslator.T("Remove from dictionary", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Remove the current word from the dictionary.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Remove the word at the text cursor from the dictionary.\n\nWords in the dictionary are used for prediction and spelling.", "Workspace");
    /// <summary>
    /// There is no auto-repeat override, unlike the cursor-move commands, so the base class value
    /// applies.
    /// </summary>
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed; it yields the same single name for every language.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "dictionary_cross.wmf";
    }

    private RemoveFromDictionaryCommandDefinition() { }
}
