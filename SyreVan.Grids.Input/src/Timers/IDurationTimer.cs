/*
 * Timer that runs for a settable duration and can be paused and resumed.
 */
namespace SyreVan.Grids.Input.Timers;

public interface IDurationTimer : ITimer
{
    TimeSpan Duration { get; set; }
    bool Paused { get; }
    void Pause();
    void Resume();
}
