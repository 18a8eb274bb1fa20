/*
 * Event data carrying a firmware version and the camera type it belongs to, both read-only after
 * construction.
 */
using System;

namespace SyreVan.EyeGaze.Device
{
    public class FirmwareEventArgs : EventArgs
    {
        public Version Version { get; }

        public EyeGazeCameraType Type { get; }

        public FirmwareEventArgs(Version version, EyeGazeCameraType type)
        {
            Version = version;
            Type = type;
        }
    }
}
