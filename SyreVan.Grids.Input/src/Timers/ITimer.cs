/*
 * Disposable timer that can be started and stopped, reporting progress changes and completion
 * through events.
 */
namespace SyreVan.Grids.Input.Timers;

public interface ITimer : IDisposable
{
    event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    event EventHandler<TimerCompletedEventArgs> Completed;

    bool Started { get; }

    double Progress { get; }
    void Start();
    void Stop();
}
