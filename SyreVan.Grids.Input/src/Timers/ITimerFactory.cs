/*
 * Creates plain, reversible, advance and countdown timers; the reversible timer's multiplier
 * defaults to 1.
 */
namespace SyreVan.Grids.Input.Timers;

public interface ITimerFactory
{
    IDurationTimer CreateTimer(TimeSpan duration);
    IReversibleTimer CreateReversibleTimer(TimeSpan duration, float multiplier = 1);
    IAdvanceTimer CreateAdvanceTimer(TimeSpan forwardDuration, TimeSpan backwardDuration);
    ICountdownTimer CreateCountDownTimer();
}
