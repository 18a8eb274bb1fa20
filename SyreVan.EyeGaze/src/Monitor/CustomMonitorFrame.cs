using System.Collections.Generic;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>What a face or eyes monitor draws: the eyes' normalized positions and the edges the user is near.</summary>
    public class CustomMonitorFrame
    {
        public Point LeftEye { get; set; }
        public Point RightEye { get; set; }
        public bool LeftEyeFound { get; set; }
        public bool RightEyeFound { get; set; }
        public bool EyesFound => LeftEyeFound || RightEyeFound;
        public MonitorInfoQuality? LeftEyeQuality { get; set; }
        public MonitorInfoQuality? RightEyeQuality { get; set; }
        public List<MonitorBounds> ProximityWarnings { get; set; }
    }
}
