/*
 * Remembers the commands of the most recently executed batch and enqueues them again on request.
 * It subscribes to CommandBatchExecuted in the constructor and unsubscribes in Dispose.
 * RepeatLastCommands sends a single jump-back command instead when the last batch contained a
 * jump.
 */
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input.Processors.GroupScanning;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandRepeater : ICommandRepeater, IDisposable
    {
        private readonly CommandManager _commandManager;
        private readonly IWindowContent _windowContent;
        /// <summary>
        /// Written from the queue's event handler and read once into a local in RepeatLastCommands.
        /// A cancelled batch never updates it.
        /// </summary>
        private IList<Command> _lastCommands;

        public CommandRepeater(CommandManager commandManager, IWindowContent windowContent)
        {
            _commandManager = commandManager;
            _commandManager.CommandBatchExecuted += OnCommandBatchExecuted;
            _windowContent = windowContent;
        }

        private void OnCommandBatchExecuted(object sender, CommandBatch commandBatch)
        {
            // A repeated batch also raises this event, so after a repeat this holds the repeated
            // commands.
            _lastCommands = commandBatch.ToList();
        }

        public void RepeatLastCommands(UserAccessMethod accessMethod)
        {
            var lastCommands = _lastCommands;
            if (lastCommands == null || !lastCommands.Any())
            {
                return;
            }

            // If any command was a jump, only a jump-back command is sent, and the batch's other
            // commands are not repeated.
            var lastJump = lastCommands.LastOrDefault(c => c.CommandDefinition.IsJumpCommand);
            if (lastJump != null)
            {
                // A repeat has no trigger and no callback.
                _commandManager.EnqueueCommands(new[] { new Command(JumpBackCommandDefinition.Instance) }, _windowContent, null, null, accessMethod);
            }
            else
            {
                _commandManager.EnqueueCommands(lastCommands, _windowContent, null, null, accessMethod);
            }
        }

        void IDisposable.Dispose()
        {
            _commandManager.CommandBatchExecuted -= OnCommandBatchExecuted;
        }
    }
}
