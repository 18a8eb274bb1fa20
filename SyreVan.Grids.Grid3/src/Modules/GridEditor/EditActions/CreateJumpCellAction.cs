/*
 * Creates a cell that jumps to a named grid, with the grid name stored in the command's
 * parameters. Home-grid and keyboard-grid commands get no explicit caption, so the base falls back
 * to the command's caption, and only these two may fall back to the command image. Other commands
 * use the grid name as their caption. When a picture search service is given, its best match for
 * the grid name, honouring the user's censored-symbols setting, becomes the symbol.
 */
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateJumpCellAction : CreateActionCellAction
    {
        protected override bool IsCommandImageFallbackEnabled => Command.CommandDefinition == SetHomeGridCommandDefinition.Instance || Command.CommandDefinition == SetKeyboardGridCommandDefinition.Instance;

        public CreateJumpCellAction(CellViewModelBase cell, string gridName, IGridNameCommandDefinition commandDefinition, IPictureSearchService pictureSearch)
            :
                base(
                    cell,
                    CreateGridCommand(gridName, commandDefinition),
                    commandDefinition == SetHomeGridCommandDefinition.Instance || commandDefinition == SetKeyboardGridCommandDefinition.Instance ? null : gridName,
                pictureSearch != null ? pictureSearch.SearchOne(gridName, GridApp.User.Settings.SymbolSettings.Censored) : null ,null,null)
        {
        }

        private static Command CreateGridCommand(string gridName, IGridNameCommandDefinition commandDefinition)
        {
            // The cast requires the definition passed in to derive from CommandDefinition.
            var command = new Command((CommandDefinition)commandDefinition);
            BaseGridNameCommandDefinition.SetGridName(command.Parameters, gridName);
            return command;
        }

    }
}
