/*
 * Declares the input manager's redirection state and its token-created event, along with timer
 * state changes and a clamp delegate for temporary settings.
 */
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input;

public interface IInputManager
{
    InputRedirection InputRedirection { get; }

    event EventHandler<DisablingTokenCreatedEventArgs> DisablingTokenCreated;
}

public enum TimerStateChange
{
    TimersReset,
    DimScreenTimerExpired,
    ScreenOffTimerExpired,
}

/// <summary>
/// The clamp returns a value that may be adjusted, and it can also change the multiplier through
/// the ref parameter.
/// </summary>
public delegate T? TemporarySettingClamp<T>(T? value, ref double multiplier, TemporarySetting setting);
