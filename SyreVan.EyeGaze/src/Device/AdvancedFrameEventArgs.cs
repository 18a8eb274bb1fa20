/*
 * Adds optional per-frame readings on top of the base frame data: distance, each eye's visibility
 * and head angle. Each is null unless the device sets it, and the custom monitor view reads only
 * the eye visibility quality.
 */
namespace SyreVan.EyeGaze.Device
{
    using System;
    using System.Threading;
    using Common;
    using Monitor;

    public class AdvancedFrameEventArgs : FrameEventArgs
    {
        public AdvancedFrameEventArgs(DateTime timeStamp, CancellationToken cancellationToken, bool gazeFound = false, Point gazePoint = default)
            : base(timeStamp, cancellationToken, gazeFound, gazePoint)
        {
        }

        public AdvanceMonitorInfoValue Distance { get; set; }
        public AdvanceMonitorInfoValue LeftEyeVisibility { get; set; }
        public AdvanceMonitorInfoValue RightEyeVisibility { get; set; }
        public AdvanceMonitorInfoValue HeadAngle { get; set; }
    }
}
