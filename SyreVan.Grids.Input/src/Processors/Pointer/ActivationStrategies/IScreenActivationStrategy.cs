/*
 * Governs pointer activation. It is told about current and highlighted target changes and about
 * timestamped down and up events, then answers CanActivate. It can reset its last activation and
 * signals when the minimum time between selections expires.
 */
namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;

public enum CancelTargetChanging
{
    None,
    KeepCurrent,
    Clear
}

public interface IScreenActivationStrategy : IDisposable
{
    event EventHandler MinimumTimeBetweenSelectionTimerExpired;
    void OnCurrentTargetChanging(TargetChangingEventArgs e);
    void OnHighlightedTargetChanging(TargetChangingEventArgs e);

    void OnDown(DateTime timestamp);
    void OnUp(DateTime timestamp);

    bool CanActivate();
    void ResetLastActivation();
}
