/*
 * Completion event data; setting CancelAutoReset prevents an auto-reset restart.
 */
using System;

namespace SyreVan.Grids.Input.Timers
{
    public class TimerCompletedEventArgs : EventArgs
    {
        public bool CancelAutoReset { get; set; }
    }
}
