using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

/// <summary>
/// Represents a command for modifying noun cells in the context of grammar.
/// </summary>
public class ModifyNounCellCommandParametersViewModel : CommandParametersViewModel
{
    private readonly CommandParameterViewModel _numberEditor;
    private readonly CommandParameterViewModel _caseEditor;
    private readonly CommandParameterViewModel _articleEditor;

    public ModifyNounCellCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
        var anyValue = StringTranslator.T("Any", "Verbs");
        _numberEditor = AddItem(new CommandParameterEditors.ComboBoxStringCommandParameterEditorViewModel(() => Number, VerbDataCommandParametersViewModel.CreateOptions(["singular", "plural"], anyValue)), StringTranslator.T("Number","Verbs"), 1);
        _caseEditor = AddItem(new CommandParameterEditors.ComboBoxStringCommandParameterEditorViewModel(() => Case, VerbDataCommandParametersViewModel.CreateOptions(["nominative", "accusative", "dative", "genitive"], anyValue)), StringTranslator.T("Case", "Verbs"), 1);
        _articleEditor = AddItem(new CommandParameterEditors.ComboBoxStringCommandParameterEditorViewModel(() => Article, VerbDataCommandParametersViewModel.CreateOptions(["definite", "indefinite", "none"], anyValue)), StringTranslator.T("Article", "Verbs"), 1);
    }

    /// <summary>
    /// Gets or sets the oppermunity to alter spelling according to selected number.
    /// </summary>
    public string Number
    {
        get => ModifyNounCellsCommandDefinition.GetNumber(Command.Model.Parameters);
        set => ModifyNounCellsCommandDefinition.SetNumber(Command.Model.Parameters, value);
    }

    /// <summary>
    ///     Gets or sets the oppermunity to alter spelling according to selected case.
    /// </summary>
    public string Case
    {
        get => ModifyNounCellsCommandDefinition.GetCase(Command.Model.Parameters);
        set => ModifyNounCellsCommandDefinition.SetCase(Command.Model.Parameters, value);
    }

    /// <summary>
    ///     Gets or sets the oppermunity to alter spelling according to selected article.
    /// </summary>
    public string Article
    {
        get => ModifyNounCellsCommandDefinition.GetArticle(Command.Model.Parameters);
        set => ModifyNounCellsCommandDefinition.SetArticle(Command.Model.Parameters, value);
    }
}
