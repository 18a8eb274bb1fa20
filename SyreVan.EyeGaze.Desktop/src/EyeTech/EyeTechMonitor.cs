/*
 * Adapts an EyeTechDevice to the gaze monitor interfaces. FrameRefresh subscriptions are passed
 * straight to the device's FrameReceived event. VideoMonitorFrameReceived subscribers are kept
 * here instead, and the monitor hooks its own OnFrameReceived onto the device only while at least
 * one such subscriber exists. Each device frame that is an EyeTechFrameEventArgs, arriving while
 * the device is not ignoring monitor frames, raises the video frame event with the image pointer
 * and size, then IndicatorsUpdated with the original args.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    public class EyeTechMonitor : ICustomEyeGazeMonitor, ISupportsVideoMonitorIndicators
    {

        private readonly EyeTechDevice _eyeTechDevice;

        /// <summary>
        /// Records whether OnFrameReceived is on the device event, so it is added at most once and
        /// removed only after being added.
        /// </summary>
        private bool _videoFrameHandlerAttached;

        internal EyeTechMonitor(EyeTechDevice device)
        {
            _eyeTechDevice = device;
        }

        public event EventHandler<FrameEventArgs>? FrameRefresh
        {
            // Handlers are stored on the device's event itself; this monitor keeps no list of
            // them.
            add => _eyeTechDevice.FrameReceived += value;
            remove => _eyeTechDevice.FrameReceived -= value;
        }


        public event EventHandler<FrameEventArgs>? IndicatorsUpdated;

        private event EventHandler<VideoMonitorFrameArgs>? _videoMonitorFrameReceived;
        public event EventHandler<VideoMonitorFrameArgs>? VideoMonitorFrameReceived
        {
            add
            {
                _videoMonitorFrameReceived += value;
                // Checked after every add or remove, so the device handler follows the first
                // subscriber in and the last one out.
                UpdateDeviceFrameHandler();
            }
            remove
            {
                _videoMonitorFrameReceived -= value;
                UpdateDeviceFrameHandler();
            }
        }

        private void UpdateDeviceFrameHandler()
        {
            if (!_videoFrameHandlerAttached && _videoMonitorFrameReceived != null)
            {
                _eyeTechDevice.FrameReceived += OnFrameReceived;
                _videoFrameHandlerAttached = true;
            }
            else if (_videoFrameHandlerAttached && _videoMonitorFrameReceived == null)
            {
                _eyeTechDevice.FrameReceived -= OnFrameReceived;
                _videoFrameHandlerAttached = false;
            }
        }

        private void OnFrameReceived(object? sender, FrameEventArgs e)
        {
            if (!_eyeTechDevice.IgnoreMonitorFrames && e is EyeTechFrameEventArgs args)
            {
                _videoMonitorFrameReceived?.Invoke(this, new VideoMonitorFramePtrArgs { DataPtr = args.ImageData, Width = args.ImageWidth, Height = args.ImageHeight });
                // Raised only from here, so IndicatorsUpdated fires only while some
                // VideoMonitorFrameReceived subscriber exists.
                IndicatorsUpdated?.Invoke(this, e);
            }
        }

        public bool FlipImage => true;

        public Color LeftColor { get; } = Color.FromArgb(255, 254, 121, 1);

        public Color RightColor { get; } = Color.FromArgb(255, 77, 247, 255);

        public double MonitorImageScale => 0.1;
    }
}
