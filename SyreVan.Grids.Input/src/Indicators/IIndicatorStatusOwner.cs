/*
 * Reads and writes indicator statuses by key and announces changes through IndicatorStatusChanged.
 * Status can also be read for a list of commands, which also reports whether the result is a rest
 * indicator. Setting takes an optional sender and can skip notifying listeners.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Input.Indicators;

public interface IIndicatorStatusOwner
{
    event EventHandler<IndicatorStateChangedEventArgs> IndicatorStatusChanged;
    IndicatorStatus GetIndicatorStatus(List<Command> commands, out bool isRestIndicator);
    IndicatorStatus GetIndicatorStatus(IIndicatorStateKey key);
    void SetIndicatorStatus(IIndicatorStateKey key, IndicatorStatus value, object? sender = null, bool notifyListeners = true);
}
