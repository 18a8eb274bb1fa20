/*
 * Event data giving the index of the current calibration target and its screen position, both
 * fixed at construction.
 */
using System;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Calibration
{
    public class TargetChangedEventArgs : EventArgs
    {
        public TargetChangedEventArgs(int point, Point position)
        {
            CurrentPoint = point;
            PointPosition = position;
        }

        public int CurrentPoint { get; private set; }
        public Point PointPosition { get; private set; }
    }
}
