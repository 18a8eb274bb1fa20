/*
 * Gathers command definitions from the loaded plug-ins and the workspace command sets, keyed by
 * ID, and maps each plug-in command to the plug-in that supplies it. Each lookup is built on first
 * read and then cached for the life of the shared instance, so plug-ins added to
 * GridApp.PlugInDefinitions afterwards are not seen. AvailableCommandDefinitions reads both other
 * lookups, so its first use builds them too.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public class CommandDefinitionProvider : ICommandDefinitionProvider
    {
        private static CommandDefinitionProvider _instance;

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static CommandDefinitionProvider Instance => _instance ?? (_instance = new CommandDefinitionProvider());

        private Dictionary<string, CommandDefinition> _commandDefinitions;
        public IReadOnlyDictionary<string, CommandDefinition> CommandDefinitions
        {
            get
            {
                if (_commandDefinitions == null)
                {
                    // Distinct drops definitions that compare equal before keying by ID; two
                    // unequal definitions sharing an ID would still make ToDictionary throw.
                    _commandDefinitions = GridApp.PlugInDefinitions
                        .Where(s => s.CommandHandler != null)
                        .Select(s => s.CommandHandler)
                        .SelectMany(s => s.CommandDefinitions)
                        .Concat(WorkspaceCommands.Definitions)
                        .Concat(SymbolWorkspaceCommands.Definitions)
                        .Concat(SendKeysWorkspaceCommands.Definitions)
                        .Distinct()
                        .ToDictionary(c => c.ID);
                }

                return _commandDefinitions;
            }
        }

        private Dictionary<CommandDefinition, IPlugInDefinition> _commandPlugInDefinitions;
        public IReadOnlyDictionary<CommandDefinition, IPlugInDefinition> CommandPlugInDefinitions
        {
            get
            {
                if (_commandPlugInDefinitions == null)
                {
                    var groupedCommands = GridApp.PlugInDefinitions.Where(p => p.CommandHandler != null)
                        .SelectMany(plugInDef => plugInDef.CommandHandler.CommandDefinitions, (plugInDef, command) => new { plugInDef, command })
                        .GroupBy(p => p.command, p => p.plugInDef);

                    // When several plug-ins offer the same command, the first available one wins,
                    // else the first listed; for example, if unavailable plug-in A and available
                    // plug-in B both offer X, X maps to B.
                    _commandPlugInDefinitions = groupedCommands.ToDictionary(g => g.Key, g => g.FirstOrDefault(p => p.IsPlugInAvailable) ?? g.First());
                }

                return _commandPlugInDefinitions;
            }
        }

        private List<CommandDefinition> _availableCommandDefintions;
        /// <summary>
        /// Keeps definitions with no owning plug-in, such as the workspace ones, and those whose
        /// plug-in is available; the result is cached as a list.
        /// </summary>
        public IEnumerable<CommandDefinition> AvailableCommandDefinitions => _availableCommandDefintions ?? (_availableCommandDefintions = 
            CommandDefinitions.Values.Where(c => !CommandPlugInDefinitions.ContainsKey(c) || CommandPlugInDefinitions[c].IsPlugInAvailable).ToList());

        public CommandDefinition GetCommandDefinition(string commandID)
        {
            // An unknown ID yields an UnknownCommandDefinition rather than null or an exception.
            return CommandDefinitions.TryGetValue(commandID, out var command) ? command : new UnknownCommandDefinition(commandID);
        }

        public ILiveCellInfoDefinition GetLiveCellInfo(string liveCellId)
        {
            // Single throws if no live cell type, or more than one, has this sub-type.
            return GridApp.PlugInDefinitions.SelectMany(p => p.LiveCellTypes).Single(c => c.Info.CellSubType == liveCellId).Info;
        }
    }
}
