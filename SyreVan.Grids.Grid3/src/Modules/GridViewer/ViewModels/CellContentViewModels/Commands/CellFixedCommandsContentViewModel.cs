/*
 * Read-only command content whose commands are copied into a private list at construction and
 * returned for execution, while Model returns a fresh empty collection on each read.
 */
using System.Collections.Generic;

using SyreVan.Annotations;

using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands
{
    public class CellFixedCommandsContentViewModel : SyreVan.ComponentModel.ViewModelBase, ICellCommandsContentViewModel
    {
        private readonly List<Command> _commands;

        public CellFixedCommandsContentViewModel()
        {
            _commands = new List<Command>();
        }

        public CellFixedCommandsContentViewModel(
            [NotNull] IEnumerable<Command> commands
        )
        {
            // The sequence is copied, so later changes to it do not reach this cell.
            _commands = new List<Command>(commands);
        }

        // -- ICellCommandsContentViewModel

        public CommandCollection Model
        {
            // A new empty collection is created on every read, so changes to it are lost.
            get { return new CommandCollection(); }
        }

        public IEnumerable<Command> CommandsForExecute
        {
            get { return _commands; }
        }
        // -- ICellCommandsContentViewModel
    }
}
