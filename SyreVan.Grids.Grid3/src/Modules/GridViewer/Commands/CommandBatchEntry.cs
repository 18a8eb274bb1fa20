/*
 * Pairs one command with the target that triggered it; both are set once in the constructor and
 * are read-only outside the class.
 */
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandBatchEntry
    {
        public CommandBatchEntry(Command command, ITarget trigger)
        {
            Command = command;
            Trigger = trigger;
        }

        public Command Command { get; private set; }
        public ITarget Trigger { get; private set; }
    }
}
