/*
 * Describes the select-all command, whose long text says all writing-area text is selected and the
 * cursor ends up at the end. Its metadata is exposed through a lazily created shared Instance,
 * with a fixed ID, translated texts, editing category, execution type and one symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class SelectAllCommandDefinition : CommandDefinition
{
    private static SelectAllCommandDefinition _instance;
    /// <summary>
    /// The ??= operator builds the object on the first read and returns it on every later read.
    /// </summary>
    public static SelectAllCommandDefinition Instance => _instance ??= new SelectAllCommandDefinition();

    public override string ID => "Action.SelectAll";
    public override string DisplayName => StringTranslator.T("Select all", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Select all the text.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Select all the text in the writing area.\n\nThe cursor will be placed at the end.", "Workspace");
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    /// <summary>
    /// The same execution type is returned whatever the parameters hold.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed; the language passed in does not change the single file name.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "select_all.wmf";
    }

}
