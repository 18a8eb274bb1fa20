/*
 * Lists the command definitions of a symbol workspace: undo clear, next symbol, clear symbol and
 * print, each given by its shared Instance.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    internal static class SymbolWorkspaceCommands
    {
        internal static readonly IEnumerable<CommandDefinition> Definitions = new CommandDefinition[]
        {
            UndoClearCommandDefinition.Instance,
            NextSymbolCommandDefinition.Instance,
            ClearSymbolCommandDefinition.Instance,
            PrintCommandDefinition.Instance,
        };
    }
}
