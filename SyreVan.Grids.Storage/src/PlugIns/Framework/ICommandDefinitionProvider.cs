/*
 * Declares command lookups: a full map keyed by command ID, a separate enumeration of available
 * definitions, lookup by ID, and live-cell info by ID.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public interface ICommandDefinitionProvider
    {
        IReadOnlyDictionary<string, CommandDefinition> CommandDefinitions { get; }
        IEnumerable<CommandDefinition> AvailableCommandDefinitions { get; }
        CommandDefinition GetCommandDefinition( string commandID );
        ILiveCellInfoDefinition GetLiveCellInfo( string liveCellId );
    }
}
