/*
 * Disposable tick source that raises Tick and exposes its current time.
 */
namespace SyreVan.Grids.Input.Timers;

public interface ITimerTickService : IDisposable
{
    event EventHandler Tick;
    DateTime Now { get; }
}
