/*
 * Editable command content backed by one CommandCollection that serves both editing and execution,
 * so edits show up in what is executed.
 */
using System.Collections.Generic;
using SyreVan.ComponentModel;

using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands
{
    public class CellEditableCommandsContentViewModel : ViewModelBase, IEditableCellCommandsContentViewModel
    {
        private readonly CommandCollection _model;

        public CommandCollection Model { get { return _model; } }

        public CellEditableCommandsContentViewModel()
            : this(new CommandCollection())
        {
        }

        public CellEditableCommandsContentViewModel(
            Command command
        )
            : this()
        {
            // This chains to the parameterless constructor, which creates the empty collection,
            // and then adds the single command.
            _model.Add(command);
        }

        public CellEditableCommandsContentViewModel(
            CommandCollection model
        )
        {
            // The given collection is kept by reference, not copied.
            _model = model;
        }

        // -- ICellCommandsContentViewModel

        public CommandCollection CommandsForEdit
        {
            get { return _model; }
        }

        public IEnumerable<Command> CommandsForExecute
        {
            get { return _model; }
        }

        // -- ICellCommandsContentViewModel
    }
}
