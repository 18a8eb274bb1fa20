/*
 * Carries the grid view model and command context for a grid change, plus a
 * CommandBatchModification that starts as a new instance and can be replaced by whoever handles
 * the event.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer
{
    public class GridChangedEventArgs : EventArgs
    {
        public GridChangedEventArgs(GridViewModel gridViewModel, CommandExecutionContext commandExecutionContext)
        {
            GridViewModel = gridViewModel;
            CommandExecutionContext = commandExecutionContext;
            CommandBatchModification = new CommandBatchModification();
        }

        public GridViewModel GridViewModel { get; }

        public CommandExecutionContext CommandExecutionContext { get; }

        public CommandBatchModification CommandBatchModification { get; set; }
    }
}
