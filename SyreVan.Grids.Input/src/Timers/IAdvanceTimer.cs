/*
 * Duration timer for advancing a scan, with separate forward and backward durations and a current
 * direction.
 */
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Timers;

public interface IAdvanceTimer : IDurationTimer
{
    ScanDirection ScanDirection { get; set; }
    TimeSpan ForwardDuration { get; set; }
    TimeSpan BackwardDuration { get; set; }
}
