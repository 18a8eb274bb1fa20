/*
 * Video monitor for the LC tracker that never flips its image and has no indicators. Subscriptions
 * pass straight to the static LCWrapper.MonitorUpdate event, which LCWrapper.GetData raises, so
 * frames arrive only while the device is being polled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.LC
{
    class LCMonitor : IVideoEyeGazeMonitor
    {
        public bool FlipImage
        {
            get { return false; }
        }
        public IEnumerable<EyeGazeMonitorIndicatorViewModel> Indicators
        {
            get { return Enumerable.Empty<EyeGazeMonitorIndicatorViewModel>(); }
        }

        public event EventHandler<VideoMonitorFrameArgs> VideoMonitorFrameReceived
        {
            add
            {
                LCWrapper.MonitorUpdate += value;
            }
            remove
            {
                LCWrapper.MonitorUpdate -= value;
            }
        }
    }
}
