/*
 * Edits the web address that a browser command navigates to. A text box is bound to Text, which
 * reads and writes the address in the command's parameters and raises a change notification that
 * Summary depends on.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class NavigateUrlCommandParametersViewModel : CommandParametersViewModel
{
    public string Text
    {
        get => NavigateUrlCommandDefinition.GetUrl(Command.Model.Parameters);
        set
        {
            NavigateUrlCommandDefinition.SetUrl(Command.Model.Parameters, value);
            NotifyOfPropertyChange(nameof(Text));
        }
    }

    /// <inheritdoc />
    [DependsOn(nameof(Text))]
    public override string Summary
    {
        // The address is inserted between quotes exactly as stored. An empty address gives
        // "Navigate to ''".
        get { return string.Format("Navigate to '{0}'", Text); }
    }

    public NavigateUrlCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
        AddItem(new TextBoxCommandParameterEditorViewModel(() => Text), StringTranslator.T("Web address:","Web Browser"));
    }
}
