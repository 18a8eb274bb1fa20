/*
 * Bundles what a running command needs: the command itself, the manager running it, the window it
 * targets, what triggered it, how the user reached it, the rest of its batch and a cancellation
 * token. WithNewCommand hands the same surroundings to another command.
 */
using System.Collections.Generic;
using System.Threading;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandExecutionContext
    {
        public Command Command { get; }

        public CommandManager CommandManager { get; }

        public Modules.GridViewer.GridViewer GridViewer { get; }
        public IWindowContent WindowContent { get; }

        public ITarget CommandTrigger { get; }

        public UserAccessMethod AccessMethod { get; }

        public IEnumerable<CommandBatchEntry> CommandBatch { get; }

        public CancellationToken CancellationToken { get; }

        public CommandExecutionContext(Command command, CommandManager commandManager, IWindowContent windowContent, ITarget commandTrigger, UserAccessMethod accessMethod, IEnumerable<CommandBatchEntry> commandBatch, CancellationToken? cancellationToken)
        {
            Command = command;

            CommandManager = commandManager;

            // GridViewer is null when the window content is not a GridViewer.
            GridViewer = (WindowContent = windowContent) as Modules.GridViewer.GridViewer;
            CommandTrigger = commandTrigger;
            AccessMethod = accessMethod;
            CommandBatch = commandBatch;
            // A missing token becomes CancellationToken.None, so code can check it without a null
            // test.
            CancellationToken = cancellationToken ?? CancellationToken.None;
        }

        public CommandExecutionContext WithNewCommand(Command command)
        {
            // Every value but the command is carried over, including the same batch and token, so
            // cancelling the original also cancels the derived run.
            return new CommandExecutionContext(command, CommandManager, WindowContent, CommandTrigger, AccessMethod, CommandBatch, CancellationToken);
        }
    }
}
