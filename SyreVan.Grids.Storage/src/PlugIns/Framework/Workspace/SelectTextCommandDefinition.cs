/*
 * Describes a toggle command, derived from ToggleCommandDefinition rather than CommandDefinition,
 * that sets whether moving the cursor also selects text. It is a lazily built singleton with a
 * fixed ID, translated texts, the editing category, an execution type and one symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class SelectTextCommandDefinition : ToggleCommandDefinition
{
    private static SelectTextCommandDefinition _instance;
    /// <summary>
    /// Created on first access and shared afterwards; the private constructor stops outside code
    /// from making another.
    /// </summary>
    public static SelectTextCommandDefinition Instance => _instance ??= new SelectTextCommandDefinition();

    public override string DisplayName => StringTranslator.T("Select text", "Workspace");
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;
    /// <summary>
    /// The short and long descriptions pass the same English text to StringTranslator.T.
    /// </summary>
    public override string DisplayShortDescription => StringTranslator.T("Set whether to select text when moving the cursor.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Set whether to select text when moving the cursor.", "Workspace");
    public override string ID => "Action.SelectText";

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Not sealed, unlike in the other definitions shown; it yields one name for any language.
    /// </summary>
    protected override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "select.wmf";
    }

    private SelectTextCommandDefinition() { }
}
