/*
 * Event data saying whether the current target is fixated and whether a warning applies, both set
 * once at construction.
 */
using System;

namespace SyreVan.EyeGaze.Calibration
{
    public class TargetStateChangedEventArgs : EventArgs
    {
        public TargetStateChangedEventArgs(bool fixated, bool warning)
        {
            Fixated = fixated;
            Warning = warning;
        }

        public bool Fixated { get; private set; }
        public bool Warning { get; private set; }
    }
}
