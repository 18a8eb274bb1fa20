/*
 * Queues batches of commands and runs them through handlers chosen by command definition.
 * EnqueueCommands wraps the commands in a CommandBatch and adds it to a BlockingExecutionQueue,
 * whose DoWork loop the constructor starts on a separate task. The queue's Execute event reaches
 * OnCommandQueueExecute, where BeforeCommandBatchExecute subscribers may cancel the batch before
 * any command runs. Each command then goes through ExecuteCommand, which pairs it with the handler
 * from GetHandler and passes it to CommandExecutor. A result can insert follow-up commands, drop
 * later commands of the batch, or change the access method for the rest of the batch.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandManager : IDisposable
    {
        /// <summary>
        /// Maps a command definition ID to its registered handler. Add throws if a second handler
        /// registers the same ID.
        /// </summary>
        private readonly Dictionary<string, IGridCommandHandler> _commandHandlers;
        private readonly BlockingExecutionQueue<CommandBatch> _commandQueue;
        /// <summary>
        /// Gives the active workspace plug-in at lookup time. When it is null or returns null,
        /// workspace definitions fall through to the dictionary, which never holds them.
        /// </summary>
        private readonly Func<WorkspacePlugIn> _getCurrentWorkspacePlugIn;

        /// <summary>
        /// A subscriber that sets Cancel skips the whole batch, including ExecutedCallback and
        /// CommandBatchExecuted.
        /// </summary>
        public event EventHandler<CommandBatchCancelEventArgs> BeforeCommandBatchExecute;
        public event EventHandler<CommandBatch> CommandBatchExecuted;

        public CommandManager(Func<WorkspacePlugIn> getCurrentWorkspacePlugIn = null)
        {
            _getCurrentWorkspacePlugIn = getCurrentWorkspacePlugIn;

            _commandHandlers = new Dictionary<string, IGridCommandHandler>();

            _commandQueue = new BlockingExecutionQueue<CommandBatch>();
            _commandQueue.Execute += OnCommandQueueExecute;
            // The queue's token also goes to every command, so cancelling it makes each remaining
            // ExecuteCommand return an empty result.
            Task.Factory.StartNew(_commandQueue.DoWork, _commandQueue.CancellationTokenSource.Token);
        }

        private void OnCommandQueueExecute(object sender, CommandBatch commandBatch)
        {
            var eventArgs = new CommandBatchCancelEventArgs { CommandBatch = commandBatch };
            BeforeCommandBatchExecute?.Invoke(this, eventArgs);
            if (eventArgs.Cancel)
            {
                return;
            }

            // Commands from the batch keep the batch trigger, but follow-up commands inserted
            // below get a null trigger.
            var todoCommands = commandBatch.Select(c => new CommandBatchEntry(c, commandBatch.Trigger)).ToList();
            var accessMethod = commandBatch.AccessMethod;
            // Example: batch [A, B, C], where A returns GridCommands [X, Y] and
            // HandledBatchCommands [C]. The list becomes [X, Y, B], so X and Y run before B and C
            // never runs.
            while (todoCommands.Any())
            {
                var commandEntry = todoCommands.First();
                todoCommands.RemoveAt(0);
                // The remaining entries are passed along so a handler can inspect later batch
                // commands and claim them.
                var result = ExecuteCommand(commandEntry.Command, commandEntry.Trigger,
                    commandBatch.WindowContent, _commandQueue.CancellationTokenSource.Token,
                    accessMethod, todoCommands);

                // The replacement applies to every later command in this batch, but not to other
                // batches.
                if (result.ReplacementAccessMethod != null)
                {
                    accessMethod = result.ReplacementAccessMethod;
                }

                // Inserting the reversed list at index 0 puts the follow-ups at the front in their
                // original order.
                foreach (var c in result.GridCommands.Reverse())
                {
                    todoCommands.Insert(0, new CommandBatchEntry(c, null));
                }

                var handledCommands = new HashSet<Command>(result.HandledBatchCommands);
                // Matching uses Command's Equals and GetHashCode, so it also removes equal
                // follow-up commands still waiting.
                todoCommands.RemoveAll(x => handledCommands.Contains(x.Command));
            }

            // This also runs when commands failed, because ExecuteCommand turns exceptions into
            // empty results.
            commandBatch.ExecutedCallback?.Invoke();
            CommandBatchExecuted?.Invoke(this, commandBatch);
        }

        public void RegisterCommandHandler(IGridCommandHandler commandHandler)
        {
            if (commandHandler == null)
            {
                return;
            }

            // Workspace, send-keys and symbol definitions are skipped because GetHandler resolves
            // them from the current workspace plug-in.
            var workspaceCommandDefs = WorkspaceCommands.Definitions
                .Concat(SendKeysWorkspaceCommands.Definitions)
                .Concat(SymbolWorkspaceCommands.Definitions)
                .ToList();

            var toAdd = commandHandler.CommandDefinitions.Where(cd => !workspaceCommandDefs.Contains(cd));
            foreach (var cd in toAdd)
            {
                _commandHandlers.Add(cd.ID, commandHandler);
            }
        }

        /// <summary>
        /// A null or empty command sequence enqueues nothing, so no callback or event follows.
        /// </summary>
        public void EnqueueCommands(IEnumerable<Command> commands, IWindowContent gridViewer, ITarget trigger, Action executedCallback, UserAccessMethod accessMethod)
        {
            if (commands != null && commands.Any())
            {
                _commandQueue.Enqueue(new CommandBatch(commands, gridViewer, trigger, executedCallback, accessMethod));
            }
        }

        public CommandExecutionResult ExecuteCommand(Command command, ITarget trigger, IWindowContent windowContent,
            CancellationToken cancellationToken, UserAccessMethod accessMethod, IEnumerable<CommandBatchEntry> commandBatch = null)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return new CommandExecutionResult(null, null, null);
            }

            // The handler may be null, and CommandQueueEntry.Execute then returns an empty result
            // without running anything.
            var queueEntry = new CommandQueueEntry(this, command, trigger, windowContent, GetHandler(command.CommandDefinition), commandBatch);

            var executionType = command.CommandDefinition.GetExecutionType(command.Parameters);
            try
            {
                return Commands.Execution.CommandExecutor.Execute(executionType, queueEntry, accessMethod, cancellationToken);
            }
            catch (Exception ex)
            {
                // The error is logged and an empty result is returned, so the rest of the batch
                // still runs.
                Logger.Instance.ErrorFormat("Error executing command {0}: {1}", command.Id, ex);
                return new CommandExecutionResult(null, null, null);
            }
        }

        /// <summary>
        /// Lookup order is workspace, symbol and send-keys definitions, then the registered
        /// dictionary. A send-keys definition returns null when the current plug-in is not a
        /// SendKeysPlugIn, and the dictionary is not checked.
        /// </summary>
        public IGridCommandHandler GetHandler(CommandDefinition commandDefinition)
        {
            var workspacePlugIn = _getCurrentWorkspacePlugIn?.Invoke();

            if (workspacePlugIn != null && WorkspaceCommands.Definitions.Contains(commandDefinition))
            {
                return workspacePlugIn.Definition.CommandHandler;
            }

            if (workspacePlugIn != null && SymbolWorkspaceCommands.Definitions.Contains(commandDefinition))
            {
                return workspacePlugIn.Definition.CommandHandler;
            }

            if (workspacePlugIn != null && SendKeysWorkspaceCommands.Definitions.Contains(commandDefinition))
            {
                return (workspacePlugIn as SendKeysPlugIn)?.Definition.CommandHandler;
            }

            _commandHandlers.TryGetValue(commandDefinition.ID, out var handler);
            return handler;
        }

        public void Dispose()
        {
            _commandQueue.Dispose();
        }
    }

    /// <summary>
    /// Holds a command together with its handler, window and remaining batch, so CommandExecutor
    /// can run it later through Execute.
    /// </summary>
    internal class CommandQueueEntry
    {
        private readonly CommandManager _commandManager;
        private readonly Command _command;
        private readonly IWindowContent _windowContent;
        private readonly IGridCommandHandler _handler;
        private readonly IEnumerable<CommandBatchEntry> _commandBatch;

        public ITarget Trigger { get; }

        public CommandQueueEntry(CommandManager commandManager, Command command, ITarget trigger,
            IWindowContent windowContent, IGridCommandHandler handler, IEnumerable<CommandBatchEntry> commandBatch)
        {
            _commandManager = commandManager;
            _command = command;
            Trigger = trigger;
            _windowContent = windowContent;
            _handler = handler;
            _commandBatch = commandBatch;
        }

        public CommandExecutionResult Execute(UserAccessMethod accessMethod, CancellationToken cancellationToken)
        {
            if (_handler == null)
            {
                return new CommandExecutionResult(null, null, null);
            }

            var context = new CommandExecutionContext(_command, _commandManager, _windowContent, Trigger, accessMethod, _commandBatch, cancellationToken);
            return _handler.ExecuteCommand(context);
        }
    }
}
