/*
 * Edits the action identifier of a web-browser command and lets the user pick that action from a
 * browser window. Subclasses supply CommandType, which filters the selection tab, and the storage
 * behind CommandId. TranslatedCommandId is derived from CommandId and marked as dependent on it,
 * so bindings refresh when the id changes. On the Grid platform, a single button both shows the
 * translated id and opens the browser. Elsewhere, a text block shows the id and a separate Browse
 * button opens the browser. A chosen id is written back through the grid editor's editing context
 * when one exists, and set directly otherwise.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public abstract class JavaScriptCommandParametersViewModel : CommandParametersViewModel
{
    /// <summary>
    /// Passed to the selection tab in Browse, so it decides which actions are offered.
    /// </summary>
    public abstract CommandType CommandType { get; }
    public abstract string CommandId { get; set; }

    [DependsOn(nameof(CommandId))]
    public string TranslatedCommandId => AccessibleAppsCommand.GetTranslatedId(CommandId);

    public Grid3.Modules.GridEditor.ViewModels.GridEditorViewModelBase? Editor { get; }

    protected JavaScriptCommandParametersViewModel(CommandViewModel command)
        : base(command)
    {
        // Editor can be null; Browse then shows the window with no parent.
        Editor = command.EditingContext.GridEditor;

        if (PlatformUtility.PlatformType == PlatformType.Grid)
        {
            // The caption is read once here, and the handler registered below replaces it whenever
            // CommandId changes.
            var buttonEditor = new ButtonCommandParameterEditorViewModel(Browse, TranslatedCommandId, ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions);
            AddItem(buttonEditor, StringTranslator.T("Command", "Web Browser Accessible Websites"), 0);

            AddRemotelyUndoablePropertyChangedEventHandler(() => CommandId, (sender, e) =>
            {
                buttonEditor.Caption = TranslatedCommandId;
            });
        }
        else
        {
            // Display the Command ID
            AddItem(new TextBlockCommandParameterEditorViewModel(() => TranslatedCommandId), 0);

            // Add a button to let the user select an action
            AddItem(new ButtonCommandParameterEditorViewModel(Browse, StringTranslator.T("Browse", "Web Browser Accessible Websites"), ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions), 1);
        }
    }

    private async void Browse()
    {
        using (var viewModel = new SingleTabBrowserWindowViewModel(
            _ => new SelectJavaScriptCommandTabViewModel(
                _, StringTranslator.T("Select action", "Web Browser Accessible Websites"),
                CommandType
            )
        ))
        {
            var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
            await windowManager.ShowSingleTabBrowserWindowAsync(viewModel, Editor?.Parent);

            // Only a search result wrapping an AccessibleAppsCommand counts as a choice. Closing
            // the window in any other way leaves CommandId unchanged.
            if (viewModel.DialogResult is SearchResultViewModel<AccessibleAppsCommand> result)
            {
                // With a grid editor, the change is sent to its editing context as a
                // ChangeSettingAction that holds the getter, the setter and the new id. Without
                // one, the property is assigned directly.
                if (Command.EditingContext?.GridEditor != null)
                {
                    Command.EditingContext.GridEditor.EditingContext.DoAction(new ChangeSettingAction<string>(() => CommandId, g => CommandId = g, result.Model.Id));
                }
                else
                {
                    CommandId = result.Model.Id;
                }
            }
        }
    }
}
