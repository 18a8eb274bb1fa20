/*
 * Carries the TimerStateChange value that PowerSavingTimers passes to TimerStateChanged listeners.
 */
namespace SyreVan.Grids.Input
{
    using System;

    public class PowerSavingTimerEventArgs : EventArgs
    {
        public TimerStateChange State { get; private set; }

        public PowerSavingTimerEventArgs(TimerStateChange state)
        {
            State = state;
        }
    }
}
