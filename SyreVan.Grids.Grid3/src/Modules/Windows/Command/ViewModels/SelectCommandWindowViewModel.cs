/*
 * Sets up the command browser window, choosing its title and tab name from the command list owner.
 * With no command given, it opens the selection tab. With a command given, it opens that command's
 * editor directly as the only tab.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
    public class SelectCommandWindowViewModel : BrowserWindowViewModelBase
    {
        private readonly string _windowTitle;

        public override string WindowTitle => _windowTitle;

        public SelectCommandWindowViewModel(CommandEditingContext context, CommandBrowserState state, ICommandDefinitionProvider commandDefinitionProvider, CommandDefinition? command)
        {
            string tabName;
            // Both empty-cell owners get "Create" wording; every other owner gets "Add command"
            // wording.
            if (context.CommandListOwner == CommandListOwners.MultipleEmptyCells)
            {
                _windowTitle = StringTranslator.T("Create Cells", "Grid Editor");
                tabName = StringTranslator.T("Create cells", "Grid Editor");
            }
            else if (context.CommandListOwner == CommandListOwners.SingleEmptyCell)
            {
                _windowTitle = StringTranslator.T("Create Cell", "Grid Editor");
                tabName = StringTranslator.T("Create cell", "Grid Editor");
            }
            else
            {
                _windowTitle = StringTranslator.T("Add Command", "Command Browser Window");
                tabName = StringTranslator.T("Add command", "Command Browser Window");
            }

            if (command == null)
            {
                Tabs.Items.Add(new SelectCommandTabViewModel(context, state, commandDefinitionProvider, this, tabName));
                BrowserTabHistory.SetSelectedTab(this);
            }
            else
            {
                // The factory result is invoked straight away, so the given command must have an
                // editor for this owner or the call fails. Index 0 selects the editor because it
                // is the only tab added.
                Tabs.Items.Add(AddDisposable(CommandEditorViewModelFactory.GetEditor(command, context.CommandListOwner)(this, context)));
                Tabs.SelectedTabIndex = 0;
            }
        }
    }
}
