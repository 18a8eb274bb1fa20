/*
 * Describes the command that shares writing-area text with other apps, as a lazily created
 * singleton. It holds a fixed ID, translated texts, an execution type and one symbol file, and it
 * sits in the word processor category.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class ShareCommandDefinition : CommandDefinition
{
    private static ShareCommandDefinition _instance;
    /// <summary>
    /// The first read creates the object; later reads return the same one.
    /// </summary>
    public static ShareCommandDefinition Instance => _instance ??= new ShareCommandDefinition();

    public override string ID => "Action.Share";
    public override string DisplayName => StringTranslator.T("Share", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Share to other apps.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Share the text from the writing area to other apps.", "Workspace");

    /// <summary>
    /// WordProcessor, where every other definition shown uses WorkspaceEditing or WorkspaceActions.
    /// </summary>
    public override CommandCategory Category => CommandCategories.WordProcessor;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed; yields the same single name whatever the language.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "ios_share.wmf";
    }

    private ShareCommandDefinition() { }
}
