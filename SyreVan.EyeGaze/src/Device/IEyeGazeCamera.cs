using SyreVan.ComponentModel;
using SyreVan.Common;
using System;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Monitor;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Device;

public interface IEyeGazeCamera : IDisposable
{
    /// <summary>
    /// The monitor can be null.
    /// </summary>
    IEyeGazeMonitor Monitor { get; }

    /// <summary>
    /// The calibrator can be null.
    /// </summary>
    ICalibratable Calibrator { get; }

    /// <summary>
    /// Current connection status of the camera. Possible values: Connected, Connecting, Disconnected, Disconnecting
    /// </summary>
    EyeGazeDeviceStatus Status { get; }

    /// <summary>
    /// Human readable status text of the current connection status. Translated.
    /// </summary>
    string StatusText { get; }

    /// <summary>
    /// Get various properties of the connected camera. Can return null if camera is not connected.
    /// </summary>
    Task<EyeGazeDeviceProperties> GetCameraProperties { get; }

    event EventHandler<FrameEventArgs> FrameReceived;
    event EventHandler<ValueEventArgs<Point>> BlinkDetected;
    event EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> ConnectionStatusChanged;

    void RefreshConnection();
    void SetTrackingType(EyeGazeEyeType eyeType);

    /// <summary>
    /// Turn on/off camera light.
    /// </summary>
    bool LightsStatus { get; set; }
}
