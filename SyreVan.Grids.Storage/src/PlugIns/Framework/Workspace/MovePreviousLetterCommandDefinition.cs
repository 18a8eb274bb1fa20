/*
 * Describes the command that steps the cursor back one letter. It exposes the same set of metadata
 * as the other move commands, as a singleton, with auto-repeat allowed and a chevron image as its
 * only symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MovePreviousLetterCommandDefinition : CommandDefinition
{
    private static MovePreviousLetterCommandDefinition _instance;
    /// <summary>
    /// The first read creates the object; later reads return it unchanged.
    /// </summary>
    public static MovePreviousLetterCommandDefinition Instance => _instance ??= new MovePreviousLetterCommandDefinition();

    public override string ID => "Action.PreviousLetter";
    public override string DisplayName => StringTranslator.T("Previous letter", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the previous letter.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the previous letter in the writing area.", "Workspace");
    /// <summary>
    /// Overridden to true, as in the word, line, sentence and paragraph move commands.
    /// </summary>
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed against further overriding. It yields a chevron file rather than a letter-named one,
    /// and the same name for every language.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "chevron_1_previous.wmf";
    }

    private MovePreviousLetterCommandDefinition() { }
}
