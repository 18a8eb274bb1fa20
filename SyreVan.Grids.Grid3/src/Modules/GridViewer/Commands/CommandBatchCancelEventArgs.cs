/*
 * Event arguments that carry a command batch and let a handler cancel it, with Cancel starting as
 * false.
 */
using System.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandBatchCancelEventArgs : CancelEventArgs
    {
        public CommandBatch CommandBatch { get; set; }

        public CommandBatchCancelEventArgs() : base(false)
        {
        }
    }
}
