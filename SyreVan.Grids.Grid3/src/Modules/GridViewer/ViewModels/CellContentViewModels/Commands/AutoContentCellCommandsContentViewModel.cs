/*
 * Editable command content for an auto-content cell. Its stored commands come from the shared
 * per-type list through GetAutoContentCommandCollection, which adds a default activate-command
 * entry on first use. Execution can be pointed at a separate command list without touching the
 * stored collection.
 */
using System;
using System.Collections.Generic;
using SyreVan.Annotations;
using SyreVan.ComponentModel;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;

using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands
{
    public class AutoContentCellCommandsContentViewModel : ViewModelBase, IEditableCellCommandsContentViewModel
    {
        private List<Command> _commandsForExecute;

        public event EventHandler CommandsForExecuteChanged;

        public CommandCollection Model { get; }


        public AutoContentCellCommandsContentViewModel(
            [NotNull] AutoContentCommandCollectionList autoContentCommands,
            [NotNull] string autoContentType
            )
        {
            // This adds an entry to the shared list when the type has none, so constructing the
            // view model can change that list.
            Model = autoContentCommands.GetAutoContentCommandCollection(autoContentType);
        }

        // -- ICellCommandsContentViewModel
        public CommandCollection CommandsForEdit { get { return Model; } }

        public IEnumerable<Command> CommandsForExecute
        {
            // Until CommandsForExecute is set, execution uses the stored Model collection.
            get { return _commandsForExecute ?? (IEnumerable<Command>)Model; }
            // A List<Command> is kept as given while any other sequence is copied into a new list,
            // and listeners are told through CommandsForExecuteChanged.
            set { _commandsForExecute = value is List<Command> ? (List<Command>)value : new List<Command>(value); if (CommandsForExecuteChanged != null) { CommandsForExecuteChanged(this, EventArgs.Empty); } }
        }
        // -- ICellCommandsContentViewModel
    }
}
