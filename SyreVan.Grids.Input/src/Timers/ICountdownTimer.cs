/*
 * Timer that runs toward a settable end time instead of a duration.
 */
namespace SyreVan.Grids.Input.Timers;

public interface ICountdownTimer : ITimer
{
    DateTime EndTime { get; set; }
}
