/*
 * Registers command implementations for auto content and sends them to the grid's paginators.
 * Execute runs an action on each paginator of the grid whose type matches, and the select-index
 * command uses it to move each matching paginator to the page stored in the command parameters.
 * The activate command throws if it is ever run.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	public class AutoContentCommandHandler : GridCommandHandlerBase
	{
		public AutoContentCommandHandler()
		{
			AddCommandImplementation(ActivateAutoContentCommandDefinition.Instance, InvokeOn.CallingThread,
				new Func<CommandExecutionContext, CommandExecutionResult>(delegate (CommandExecutionContext context)
				{
					throw new InvalidOperationException(
						"This command should have been replaced with the specific command for the auto content.");
				}));

			AddCommandImplementation(SelectIndexCommandDefinition.Instance, InvokeOn.CallingThread,
				new Action<CommandExecutionContext>(delegate (CommandExecutionContext context)
				{
					Execute(context.Command, context.GridViewer.Grid, AutoContentPageCommandDefinitionBase.GetAutoContentType(context.Command.Parameters),
					a => a.GoToPage(SelectIndexCommandDefinition.GetPage(context.Command.Parameters)));
				}));
		}

		internal static void Execute(Command command, GridViewModel grid, string autoContentType, Action<AutoContentPaginator> action)
		{
			foreach (var paginator in grid.AutoContentPaginators)
			{
				// A null or empty type matches every paginator, so the action then runs on all of
				// them.
				if (string.IsNullOrEmpty(autoContentType) || paginator.AutoContentType == autoContentType)
				{
					action(paginator);
				}
			}
		}
	}
}
