/*
 * Records which grid commands and which batch commands were handled, starting both as empty
 * sequences rather than null so readers can enumerate them at once.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandBatchModification
    {
        public CommandBatchModification()
        {
            HandledGridCommands = Enumerable.Empty<Command>();
            HandledBatchCommands = Enumerable.Empty<Command>();
        }

        /// <summary>
        /// Only this class and its subclasses can replace these sequences.
        /// </summary>
        public IEnumerable<Command> HandledGridCommands { get; protected set; }
        public IEnumerable<Command> HandledBatchCommands { get; protected set; }
    }
}
