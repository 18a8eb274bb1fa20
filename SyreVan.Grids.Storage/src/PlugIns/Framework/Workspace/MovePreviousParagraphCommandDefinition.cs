/*
 * Supplies the metadata for moving the cursor back one paragraph. It uses one lazily built shared
 * object holding the ID, the texts read through StringTranslator.T, the editing category, an
 * auto-repeat flag and a single symbol file.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MovePreviousParagraphCommandDefinition : CommandDefinition
{
    private static MovePreviousParagraphCommandDefinition _instance;
    /// <summary>
    /// The ??= operator assigns a new object only while the field is still null, so every later
    /// read returns the first object.
    /// </summary>
    public static MovePreviousParagraphCommandDefinition Instance => _instance ??= new MovePreviousParagraphCommandDefinition();

    public override string ID => "Action.PreviousParagraph";
    public override string DisplayName => StringTranslator.T("Previous paragraph", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the previous paragraph.", "Workspace");
    /// <summary>
    /// Each read of these expression-bodied properties calls StringTranslator.T again; nothing is
    /// cached here.
    /// </summary>
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the previous paragraph in the writing area.", "Workspace");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Yields one name and is sealed, so subclasses cannot change it.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "paragraph_previous.wmf";
    }

    private MovePreviousParagraphCommandDefinition() { }
}
