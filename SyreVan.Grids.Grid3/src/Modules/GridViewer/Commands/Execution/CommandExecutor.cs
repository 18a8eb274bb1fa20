/*
 * Runs a queued command in the way its execution type selects. The command can run directly, run
 * while an input-disabling token is held, go through the prolonged executor, or be started as a
 * background task whose result is not awaited.
 */
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands.Execution;

static class CommandExecutor
{
    public static CommandExecutionResult Execute(CommandExecutionType executionType, CommandQueueEntry command, UserAccessMethod accessMethod, CancellationToken cancellationToken)
    {
        switch (executionType)
        {
            case CommandExecutionType.Synchronous:
                return command.Execute(accessMethod, cancellationToken);
            case CommandExecutionType.SerialNoFocus:
                // The token stays in place until the command returns, so input is disabled for the
                // whole run.
                using (InputManager.GetCurrentDisablingToken(false))
                {
                    return command.Execute(accessMethod, cancellationToken);
                }
            case CommandExecutionType.Prolonged:
                return ProlongedCommandExecutor.Execute(command, accessMethod, cancellationToken);
            case CommandExecutionType.ParallelNoFocus:
                // Nothing waits for this task. The caller gets a result with all-null fields
                // straight away, and anything the command returns or throws is not passed back.
                Task.Factory.StartNew(() => command.Execute(accessMethod, cancellationToken), cancellationToken);
                return new CommandExecutionResult(null, null, null);
            default:
                throw new ArgumentOutOfRangeException("ExecutionType");
        }
    }
}
