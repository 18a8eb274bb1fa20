/*
 * Immutable progress-change data: the tick service's timestamp and the timer's progress value at
 * that tick.
 */
using System;

namespace SyreVan.Grids.Input.Timers
{
    public class ProgressChangedEventArgs : EventArgs
    {
        private readonly DateTime _timestamp;
        private readonly double _progress;

        public DateTime Timestamp => _timestamp;

        public double Progress => _progress;

        public ProgressChangedEventArgs(DateTime timestamp, double progress)
        {
            _timestamp = timestamp;
            _progress = progress;
        }
    }
}
