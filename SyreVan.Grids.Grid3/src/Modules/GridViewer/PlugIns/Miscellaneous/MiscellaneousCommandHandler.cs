/*
 * Implements two commands for the command-execution plug-in, both running on the calling thread.
 * Auto-repeat runs a list of commands a given number of times, or endlessly, with a wait command
 * between rounds. Wait blocks for a set time and can be cancelled. The repeat handler queues batch
 * entries and executes them one by one through the command manager. With each command it passes
 * the rest of the queue followed by the outer batch, so every command can see what follows it.
 */
using System.Linq;
using PlugInCommandHandlerBase =
	SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.PlugInCommandHandlerBase<
		SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous.MiscellaneousPlugInDefinition,
		SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous.MiscellaneousPlugIn>;
using AutoRepeatCommandDefinition = SyreVan.Grids.Storage.PlugIns.Miscellaneous.AutoRepeatCommandDefinition;
using CommandExecutionContext = SyreVan.Grids.Grid3.Modules.GridViewer.Commands.CommandExecutionContext;
using CommandBatchEntry = SyreVan.Grids.Grid3.Modules.GridViewer.Commands.CommandBatchEntry;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using WaitCommandDefinition = SyreVan.Grids.Storage.PlugIns.Miscellaneous.WaitCommandDefinition;
using Task = System.Threading.Tasks.Task;
using OperationCanceledException = System.OperationCanceledException;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Miscellaneous;

public class MiscellaneousCommandHandler : PlugInCommandHandlerBase
{
	public MiscellaneousCommandHandler(MiscellaneousPlugInDefinition plugInDefinition)
		: base(plugInDefinition)
	{
		AddCommandImplementation(AutoRepeatCommandDefinition.Instance,
			InvokeOn.CallingThread,
			c =>
			{
				// Retrieve command parameters
				var repeatCount = AutoRepeatCommandDefinition.GetRepeatCount(c.Command.Parameters);
				var repeatGap = AutoRepeatCommandDefinition.GetRepeatGap(c.Command.Parameters);
				var commands = AutoRepeatCommandDefinition.GetCommands(c.Command.Parameters);
				// A repeat count of int.MaxValue means "repeat until cancelled".
				var repeatForever = repeatCount == int.MaxValue;

				// Create a queue of commands, composed of the commands we have been
				// asked to repeat plus an inserted delay between repetitions.
				var queue = new System.Collections.Generic.Queue<CommandBatchEntry>();

				// Create temporary wait command for repeat gap
				Command waitCommand = new Command(WaitCommandDefinition.Instance);
				WaitCommandDefinition.SetWaitTime(waitCommand.Parameters, repeatGap);

				// In forever mode one round is queued and then recycled. For example, a count of 3
				// with commands A and B gives A B W A B W A B, with no wait after the last round.
				// A count of 0 or less queues nothing, so nothing runs.
				for (var i = 0;
				     i < (repeatForever ? 1 : repeatCount);
				     i++)
				{
					foreach (Command command in commands)
					{
						queue.Enqueue(new CommandBatchEntry(command, c.CommandTrigger));
					}

					// In forever mode this is 0 < int.MaxValue - 1, so the single queued round
					// includes its wait and the recycled cycle keeps its gap.
					if (i < (repeatCount - 1))
					{
						queue.Enqueue(new CommandBatchEntry(waitCommand, c.CommandTrigger));
					}
				}

				// Execute queue
				try
				{
					// Cancellation is checked before each dequeue, so the loop stops between
					// commands. A cancellation thrown during a command lands in the catch below
					// instead.
					while (queue.Any() &&
					       !c.CancellationToken.IsCancellationRequested)
					{
						var entry = queue.Dequeue();
						c.CommandManager.ExecuteCommand(entry.Command,
							entry.Trigger,
							c.WindowContent,
							c.CancellationToken,
							c.AccessMethod,
							queue.Concat(c.CommandBatch));
						if (repeatForever)
						{
							// Putting each executed entry back at the tail keeps the A B W cycle
							// turning until cancelled.
							queue.Enqueue(entry);
						}
					}
				}
				catch (OperationCanceledException)
				{
					// Manual cancellation
				}
			});

		// The wait time is truncated to whole milliseconds, so 1500.7 ms waits 1500 ms. Cancelling
		// the token mid-wait makes Wait throw OperationCanceledException, which the repeat loop
		// above catches when the wait runs inside it.
		AddCommandImplementation(WaitCommandDefinition.Instance,
			InvokeOn.CallingThread,
			c =>
			{
				// Get the amount of time to wait
				var time = WaitCommandDefinition.GetWaitTime(c.Command.Parameters);

				// Wait, possibly cancelled mid-way through
				Task.Delay((int) time.TotalMilliseconds, c.CancellationToken)
					.Wait(c.CancellationToken);
			} );
	}
}
