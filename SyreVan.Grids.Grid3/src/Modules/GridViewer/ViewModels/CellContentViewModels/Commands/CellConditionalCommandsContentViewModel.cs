/*
 * Wraps a command sequence that can be switched off through CanExecute, in which case nothing is
 * returned for execution; there is no editable model.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands
{
    public class CellConditionalCommandsContentViewModel : SyreVan.ComponentModel.ViewModelBase, ICellCommandsContentViewModel
    {
        // -- ICellCommandsContentViewModel

        private IEnumerable<Command> _commands;

        /// <summary>
        /// This starts enabled, and changing it raises no notification.
        /// </summary>
        private bool _canExecute = true;

        public bool CanExecute
        {
            get { return _canExecute; }
            set { _canExecute = value; }
        }

        public IEnumerable<Command> CommandsForExecute
        {
            // The stored sequence is returned as given, without a copy.
            get { return _canExecute ? _commands : Enumerable.Empty<Command>(); }
        }

        public CommandCollection Model
        {
            get { return null; }
        }

        // -- ICellCommandsContentViewModel

        public CellConditionalCommandsContentViewModel(
            IEnumerable<Command> commands
        )
        {
            _commands = commands;
        }
    }
}
