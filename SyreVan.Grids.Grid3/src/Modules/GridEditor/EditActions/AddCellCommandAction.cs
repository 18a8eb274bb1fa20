/*
 * Adds one command to a shared observable command list as an undoable grid edit. Executing also
 * refreshes the programmatic captions of every selected cell and invalidates the grid's
 * auto-content cells. Undo removes the command, reverts the recorded caption changes and
 * invalidates the auto-content cells again.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    /// <summary>
    /// Represents an <see cref="EditAction"/> that adds a new <see cref="Command"/> to a collection of commands.
    /// </summary>
    public class AddCellCommandAction : GridEditAction
    {
        private readonly ObservableCollection<Command> _commands;
        private readonly List<Command> _originalCommands;
        private readonly Command _newCommand;
        /// <summary>
        /// Caption edits made during the last execute, kept so that undo can revert them.
        /// </summary>
        private readonly List<EditAction<CellContentViewModel>> _captionActions;

        /// <inheritdoc/>
        public AddCellCommandAction(ObservableCollection<Command> commands, Command command)
        {
            _commands = commands;
            _newCommand = command;
            _originalCommands = commands.Select(c => c.Clone()).ToList();
            _captionActions = new List<EditAction<CellContentViewModel>>();
        }

        /// <inheritdoc/>
        protected override void OnExecute()
        {
            _commands.Add(_newCommand);
            // Cleared first so that running execute again after an undo does not keep stale
            // caption actions.
            _captionActions.Clear();
            if (SelectedCells is not null)
            {
                // A single selected cell may return several caption actions, so they are flattened
                // into one list.
                _captionActions.AddRange(SelectedCells.Keys.SelectMany(c => c.RefreshProgrammaticCaption()));
            }

            if (Target is not null)
            {
                Target.AutoContentPaginators.InvalidateGridAutoContentCells(null);
            }
        }

        /// <inheritdoc/>
        protected override void OnUndo()
        {
            _commands.Remove(_newCommand);
            // Each recorded caption change is reverted after the command itself is gone from the
            // list.
            foreach (EditAction<CellContentViewModel> action in _captionActions)
            {
                action.Undo();
            }

            if (Target is not null)
            {
                Target.AutoContentPaginators.InvalidateGridAutoContentCells(null);
            }
        }
    }
}
