/*
 * Duration timer that can be reversed, reports completion through CompletedReverse, and carries an
 * activation flag.
 */
namespace SyreVan.Grids.Input.Timers;

public interface IReversibleTimer : IDurationTimer
{
    event EventHandler<TimerCompletedEventArgs> CompletedReverse;

    bool AllowActivation { get; set; }
    bool Reversed { get; }
    void Reverse();
}
