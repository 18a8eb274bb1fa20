/*
 * Event data saying whether a power mode change means going to sleep.
 */
using System;

namespace SyreVan.EyeGaze.Device
{
    public class PowerModeChangedEventArgs : EventArgs
    {
        public PowerModeChangedEventArgs(bool sleep)
        {
            Sleep = sleep;
        }

        public bool Sleep { get; }
    }
}
