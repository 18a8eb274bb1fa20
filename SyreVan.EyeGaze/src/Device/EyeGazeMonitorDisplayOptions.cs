/*
 * Options for showing an eye gaze monitor: the requested monitor type, with centring and
 * positioning-guide style on by default.
 */
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Device
{
    public class EyeGazeMonitorDisplayOptions
    {
        public EyeGazeMonitorType RequestedType { get; set; }
        public bool CentreMonitor { get; set; } = true;
        public bool UsePositioningGuideStyle { get; set; } = true;
    }
}
