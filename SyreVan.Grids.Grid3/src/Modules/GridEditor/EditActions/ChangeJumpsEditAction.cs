/*
 * Points every grid-name command in a grid set away from one grid's current name and toward a new
 * name, as an undoable edit to go with renaming that grid. The constructor scans the commands of
 * all grids in the set once and keeps those whose definition takes a grid name and whose grid-name
 * parameter matches the old name, ignoring case. Execute writes the new name into each kept
 * command's parameters, and undo writes the old name back. Both preview hooks do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common.Parameters;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeJumpsEditAction : GridEditAction
    {
        private readonly GridSetViewModel _gridSetViewModel;
        private readonly GridViewModel _grid;
        private readonly string _oldName;
        private readonly string _newName;
        private List<Storage.Grid3.Common.Command> _jumpCommands;

        public override IEnumerable<string> InvalidatedThumbnails => Enumerable.Empty<string>();


        public ChangeJumpsEditAction(
            GridSetViewModel gridSetViewModel, GridViewModel grid, string newGridName)
        {
            _gridSetViewModel = gridSetViewModel;
            _grid = grid;
            _oldName = grid.Name;
            _newName = newGridName;

            // The match set is fixed here, before the rename. Commands added afterwards are not
            // touched, and a kept command is still updated even if its parameter changes in the
            // meantime.
            _jumpCommands = _gridSetViewModel.Grids.GetEnumerable(AccessMode.Read)
                .SelectMany(g => g.Model.Grid.GetCommands())
                .Where(c => c.CommandDefinition is IGridNameCommandDefinition)
                .Where(c => string.Equals(BaseGridNameCommandDefinition.GetGridName(c.Parameters), _oldName, System.StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        protected override void OnExecute()
        {
            foreach (var command in _jumpCommands)
            {
                BaseGridNameCommandDefinition.SetGridName(command.Parameters, _newName);
            }
        }

        protected override void OnUndo()
        {
            foreach (var command in _jumpCommands)
            {
                // Undo writes the grid's name as it was spelled at construction. A command that
                // held "home" for a grid named "Home" therefore holds "Home" after an execute and
                // undo.
                BaseGridNameCommandDefinition.SetGridName(command.Parameters, _oldName);
            }
        }

        protected override void OnExecutePreview()
        {
            //No need to do anything on execute preview, the grid has not yet been changed
        }

        protected override void OnUndoPreview()
        {
            //No need to do anything on undo preview, the grid has not yet been changed
        }
    }
}
