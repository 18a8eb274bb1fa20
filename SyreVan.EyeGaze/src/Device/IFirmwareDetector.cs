using System;

namespace SyreVan.EyeGaze.Device;

/// <summary>A camera service that reports the firmware version of the camera it connects to.</summary>
public interface IFirmwareDetector
{
    event EventHandler<FirmwareEventArgs> FirmwareDetected;
}
