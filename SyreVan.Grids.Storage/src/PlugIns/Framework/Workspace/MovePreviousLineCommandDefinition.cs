/*
 * Describes the previous-line cursor command as a singleton with a fixed ID, translated texts,
 * editing category and auto-repeat allowed. Unlike the other move commands, it yields two symbol
 * file names rather than one.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MovePreviousLineCommandDefinition : CommandDefinition
{
    private static MovePreviousLineCommandDefinition _instance;
    /// <summary>
    /// Lazily created on first access and shared afterwards; no other object can be built from
    /// outside, since the constructor is private.
    /// </summary>
    public static MovePreviousLineCommandDefinition Instance => _instance ??= new MovePreviousLineCommandDefinition();

    public override string ID => "Action.PreviousLine";
    public override string DisplayName => StringTranslator.T("Previous line", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the previous line.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the previous line in the writing area.", "Workspace");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    /// <summary>
    /// The parameters are ignored in choosing the result; the same execution type comes back each
    /// time.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Yields two names in a fixed order, the chevron first and then the line symbol. A caller that
    /// reads only the first element therefore gets the chevron.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "chevron_1_n.wmf";
        yield return "line_previous.wmf";
    }

    private MovePreviousLineCommandDefinition() { }
}
