/*
 * Reports what a command produced: extra grid commands to run, batch commands it already handled,
 * and optionally a new access method to use instead.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandExecutionResult
    {
        public IEnumerable<Command> GridCommands { get; }

        public IEnumerable<Command> HandledBatchCommands { get; }

        public UserAccessMethod ReplacementAccessMethod { get; }

        public CommandExecutionResult(IEnumerable<Command> extraCommands = null,
            IEnumerable<Command> handledBatchCommands = null,
            UserAccessMethod replacementAccessMethod = null)
        {
            // Null arguments become empty sequences so callers can enumerate without checks; only
            // the access method stays null when not given.
            GridCommands = extraCommands ?? Enumerable.Empty<Command>();
            HandledBatchCommands = handledBatchCommands ?? Enumerable.Empty<Command>();
            ReplacementAccessMethod = replacementAccessMethod;
        }
    }
}
