/*
 * Holds access-device preferences: the switch adapter setup, the eye-gaze monitor wake delay, and
 * auto-dim and auto-screen-off toggles with their delays. Static minimum and maximum bounds are
 * exposed for these delays, but the setters accept any value. The constructor seeds defaults of a
 * 2 s wake delay, 3 min dim and 5 min screen-off.
 */
using System;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class AccessDevicesSettings : KeepsUnknownNodesBase
    {
        public SwitchesAccessDevice Switches { get; set; }

        public TimeSpan EyeGazeMonitorWakeTime { get; set; }

        /// <summary>
        /// The wake delay range is 0.1 s to 5 s, and the 2 s default lies inside it.
        /// </summary>
        public static readonly TimeSpan EyeGazeMonitorWakeTimeMax = TimeSpan.FromSeconds(5);
        public static readonly TimeSpan EyeGazeMonitorWakeTimeMin = TimeSpan.FromSeconds(0.1);

        public bool IsAutoDimEnabled { get; set; }

        public TimeSpan AutoDimTime { get; set; }

        public bool IsAutoScreenOffEnabled { get; set; }

        public TimeSpan AutoScreenOffTime { get; set; }


        /// <summary>
        /// One range, 1 to 20 minutes, serves both the dim and the screen-off delays. The 3 and 5
        /// minute defaults fall within it.
        /// </summary>
        public static readonly TimeSpan DimAndScreenOffTimeMax = TimeSpan.FromMinutes(20);
        public static readonly TimeSpan DimAndScreenOffTimeMin = TimeSpan.FromMinutes(1);

        public AccessDevicesSettings()
        {
            Switches = new SwitchesAccessDevice();
            EyeGazeMonitorWakeTime = TimeSpan.FromSeconds(2);
            AutoDimTime = TimeSpan.FromMinutes(3);
            AutoScreenOffTime = TimeSpan.FromMinutes(5);
        }
    }
}
