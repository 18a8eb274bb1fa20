/*
 * A handler lists the command definitions it supports and executes one command per call, returning
 * its result.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands;

public interface IGridCommandHandler
{
    IEnumerable<CommandDefinition> CommandDefinitions { get; }
    CommandExecutionResult ExecuteCommand(CommandExecutionContext context);
}
