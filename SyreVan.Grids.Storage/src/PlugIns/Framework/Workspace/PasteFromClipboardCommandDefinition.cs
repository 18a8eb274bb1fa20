/*
 * Describes the paste-from-clipboard command as one shared object with a fixed ID, translated
 * texts, the workspace editing category, an execution type and one symbol. No clipboard access
 * happens here.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class PasteFromClipboardCommandDefinition : CommandDefinition
{
    private static PasteFromClipboardCommandDefinition _instance;
    /// <summary>
    /// The ??= operator creates the object only on the first read; the private constructor keeps
    /// this the only source.
    /// </summary>
    public static PasteFromClipboardCommandDefinition Instance => _instance ??= new PasteFromClipboardCommandDefinition();

    public override string ID => "Action.Paste";
    public override string DisplayName => StringTranslator.T("Paste", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Paste from clipboard.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Paste the text on the clipboard to the writing area.", "Workspace");
    /// <summary>
    /// No IsValidAutoRepeatCommand override, so this command keeps the base class value.
    /// </summary>
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    /// <summary>
    /// Returns the same type for any parameters.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed; the language argument has no effect on the single name.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "paste.wmf";
    }

    private PasteFromClipboardCommandDefinition() { }
}
