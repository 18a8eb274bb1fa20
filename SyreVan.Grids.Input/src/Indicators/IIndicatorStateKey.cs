/*
 * Keys an indicator's state by a command definition and an optional group, and tests whether a
 * command matches.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Input.Indicators;

public interface IIndicatorStateKey
{
    IndicatorCommandDefinition CommandDefinition { get; }

    bool Matches(Command command);

    object? Group { get; }
}
