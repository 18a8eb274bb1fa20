/*
 * Keeps the inherited Duration in step with the scan direction. Every setter of ForwardDuration,
 * BackwardDuration or ScanDirection stores its value and then recomputes Duration from the current
 * pair, so a change takes effect without restarting. With AutoReset on, the timer repeats, and
 * each cycle uses whichever duration matches the direction at that moment.
 */
namespace SyreVan.Grids.Input.Timers
{
    using System;
    using SyreVan.Grids.Input.Targets;
    using SyreVan.Threading;

    /// <summary>
    /// goes off after the forward or the backward duration, depending on the scan direction
    /// </summary>
    public class AdvanceTimer : DurationTimer, IAdvanceTimer
    {
        private TimeSpan _forwardDuration;
        public TimeSpan ForwardDuration
        {
            get => _forwardDuration;

            set
            {
                _forwardDuration = value;
                Duration = DirectionDuration;
            }
        }

        private TimeSpan _backwardDuration;
        public TimeSpan BackwardDuration
        {
            get => _backwardDuration;

            set
            {
                _backwardDuration = value; 
                Duration = DirectionDuration;
            }
        }

        private ScanDirection _scanDirection;
        public ScanDirection ScanDirection
        {
            get => _scanDirection;

            set
            {
                _scanDirection = value;
                Duration = DirectionDuration;
            }
        }
        
        /// <summary>
        /// Any direction other than Forwards selects the backward duration.
        /// </summary>
        private TimeSpan DirectionDuration => ScanDirection == ScanDirection.Forwards ? _forwardDuration : _backwardDuration;

        public AdvanceTimer(ITimerTickService timerTickService, IDispatcher dispatcher, TimeSpan forwardDuration, TimeSpan backwardDuration)
            : base(timerTickService, dispatcher, forwardDuration, 1)
        {
            // The fields are assigned directly, bypassing the setters, and Duration is set once
            // afterwards.
            _forwardDuration = forwardDuration;
            _backwardDuration = backwardDuration;

            Duration = forwardDuration;
            AutoReset = true;
        }
    }
}
