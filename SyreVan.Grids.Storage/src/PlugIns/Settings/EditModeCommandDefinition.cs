/*
 * Describes the jump command that edits the current grid. It is marked as not a valid grid
 * command, runs synchronously and blocking, and names one symbol. Instance hands out a single
 * shared definition, created on first read.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Settings;

public class EditModeCommandDefinition : CommandDefinition
{
    private static EditModeCommandDefinition _instance;

    public static EditModeCommandDefinition Instance => _instance ?? (_instance = new EditModeCommandDefinition());

    private EditModeCommandDefinition() {}

    public override string ID => "Settings.EditMode";

    public override bool IsJumpCommand => true;
    public override string DisplayName => StringTranslator.T("Edit mode", "Settings");

    /// <summary>
    /// Reuses DisplayDescription, so the short and long texts are the same translated sentence.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;

    public override string DisplayDescription => StringTranslator.T("Edit the current grid.", "Settings");

    public override CommandCategory Category => CommandCategories.Grid3;

    public override bool IsValidGridCommand => false;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return(CommandExecutionType.SynchronousSingleActivationBlocking);
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "edit.wmf";
    }
}
