using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands.Execution;

static class ProlongedCommandExecutor
{
    public static CommandExecutionResult Execute(CommandQueueEntry command, UserAccessMethod accessMethod, CancellationToken cancellationToken)
    {
        object localLock = new();
        // The redirection the input layer reads: the current input manager's.
        InputRedirection redirection = InputManager.Current?.InputRedirection ?? InputRedirection.Instance;

        if (redirection.ChangeTarget != null)
        {
            // At this point, the interruption has already been started, and we don't have a cancel button, so nothing we can do but wait until the other guy finishes.
            return command.Execute(accessMethod, cancellationToken);
        }

        CancellationTokenSource source = new();

        bool finished = false;
        CancellationTokenSource linkedSource = null;
        try
        {
            linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, source.Token);

            // Set up a condition for cancelling the prolonged command.

            if (command.Trigger != null)
                command.Trigger.IsExecutingProlongedCommand = true;

            redirection.ChangeTarget = (TargetChangingEventArgs args) =>
            {
                // If the target has changed to the one which caused the prolonged command
                // to be triggered...
                lock (localLock)
                {
                    if (!finished && command.Trigger != null && command.Trigger == args.NewTarget)
                    {
                        Logger.Instance.Info("Cancelling prolonged command (from ChangeTarget callback)");
                        linkedSource.Cancel();
                    }
                }
            };

            redirection.RedirectInput = () =>
            {
                lock (localLock)
                {
                    if (!finished)
                    {
                        Logger.Instance.Info("Cancelling prolonged command (from RedirectInput callback)");
                        linkedSource.Cancel();
                    }
                }
            };

            // Now execute the command.
            return command.Execute(accessMethod, linkedSource.Token);
        }
        finally
        {
            if (command.Trigger != null)
                command.Trigger.IsExecutingProlongedCommand = false;

            redirection.RedirectInput = default;
            redirection.ChangeTarget = default;

            lock (localLock)
            {
                linkedSource?.Dispose();
                finished = true;
            }
        }
    }
}
