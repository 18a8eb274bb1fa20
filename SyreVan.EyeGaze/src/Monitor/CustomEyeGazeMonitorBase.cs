/*
 * Base for monitors that this program draws. Subclasses supply the image scale and call
 * FireFrameRefresh to raise FrameRefresh.
 */
using System;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Monitor
{
    public abstract class CustomEyeGazeMonitorBase : ICustomEyeGazeMonitor
    {
        public virtual event EventHandler<FrameEventArgs> FrameRefresh;

        public abstract double MonitorImageScale { get; }

        protected void FireFrameRefresh(FrameEventArgs args)
        {
            FrameRefresh?.Invoke(this, args);
        }
    }
}
