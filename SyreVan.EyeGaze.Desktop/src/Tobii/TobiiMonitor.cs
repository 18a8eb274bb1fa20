/*
 * Relays TobiiDevice's MonitorFrame eye-position frames to FrameRefresh subscribers at unchanged
 * scale. It stays attached to the device only while there are subscribers, the device is running
 * and no calibration is in progress.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.Tobii;

public class TobiiMonitor : CustomEyeGazeMonitorBase
{
    private readonly TobiiDevice _device;
    private bool _monitorHandlerAttached;
    private bool _calibrationInProgress;

    public override double MonitorImageScale => 1d;

    public TobiiMonitor(TobiiDevice device) { _device = device; }

    private event System.EventHandler<FrameEventArgs>? _frameRefresh;
    public override event System.EventHandler<FrameEventArgs>? FrameRefresh
    {
        add { _frameRefresh += value; UpdateMonitorFrameEvents(); }
        remove { _frameRefresh -= value; UpdateMonitorFrameEvents(); }
    }

    internal bool CalibrationInProgress
    {
        get { return _calibrationInProgress; }
        set { _calibrationInProgress = value; UpdateMonitorFrameEvents(); }
    }

    internal void UpdateMonitorFrameEvents()
    {
        // Re-run on each FrameRefresh add or remove and on each CalibrationInProgress change, but
        // a device status change alone does not re-run it. The flag stops the handler being
        // attached twice or removed when absent.
        var shouldAttachHandler = _frameRefresh != null && _device.Status == EyeGazeDeviceStatus.Running && !_calibrationInProgress;
        if (shouldAttachHandler && !_monitorHandlerAttached)
        {
            _device.MonitorFrame += OnMonitorFrame;
            _monitorHandlerAttached = true;
        }
        else if (!shouldAttachHandler && _monitorHandlerAttached)
        {
            _device.MonitorFrame -= OnMonitorFrame;
            _monitorHandlerAttached = false;
        }
    }

    private void OnMonitorFrame(object? sender, FrameEventArgs e) => _frameRefresh?.Invoke(sender, e);
}
