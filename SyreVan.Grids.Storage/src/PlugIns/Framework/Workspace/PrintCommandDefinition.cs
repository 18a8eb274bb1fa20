/*
 * Describes the print command. Unlike the editing commands around it, this one is in the workspace
 * actions category, has a sort index, runs asynchronously and is offered in the browser only on
 * Windows. It is also a lazily created singleton with one symbol file.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class PrintCommandDefinition : CommandDefinition
{
    private static PrintCommandDefinition _instance;
    public static PrintCommandDefinition Instance => _instance ??= new PrintCommandDefinition();

    public override string ID => "Action.Print";
    /// <summary>
    /// The name and short description pass "Word Processor" as the second argument to
    /// StringTranslator.T, while the long description passes "Workspace".
    /// </summary>
    public override string DisplayName => StringTranslator.T("Print", "Word Processor");
    public override string DisplayShortDescription => StringTranslator.T("Print the writing area", "Word Processor");
    public override string DisplayDescription => StringTranslator.T("Print the text in the current writing area.\n\nYou can select which printer to use in Settings.", "Workspace");
    public override CommandCategory Category => CommandCategories.WorkspaceActions;
    /// <summary>
    /// Fixed at 12; none of the other definitions shown override SortIndex.
    /// </summary>
    public override int SortIndex => 12;
    /// <summary>
    /// Asynchronous, unlike every other command shown here, which all return
    /// SynchronousSingleActivationNonBlocking.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.Asynchronous;
    /// <summary>
    /// Evaluated on each read, so it is true only while PlatformUtility reports Windows and false
    /// on any other platform.
    /// </summary>
    public override bool IsDisplayedInBrowser => PlatformUtility.PlatformType == PlatformType.Windows;

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "print.wmf";
    }

    private PrintCommandDefinition() { }
}
