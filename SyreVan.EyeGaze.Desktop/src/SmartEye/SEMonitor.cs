/*
 * Exposes an SEDevice to monitoring views. Gaze and advanced-frame subscriptions go straight to
 * the device's events, while camera video is polled only while VideoMonitorFrameReceived has
 * subscribers. The first subscriber starts an ActionRepeater task that fetches images. When that
 * task ends, its continuation clears it and starts a new one if subscribers remain. Subscription
 * changes and restarts all take _videoFramesTaskLock, so only one polling task exists at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public class SEMonitor : IAdvancedCustomMonitor
    {
        private const int VideoMonitorFps = 20;
        private Task _getVideoFramesTask;
        private readonly object _videoFramesTaskLock = new object();

        private readonly SEDevice _device;
        private readonly ActionRepeater _getVideoFrameRepeater;

        public AdvancedFrameEventArgs GetLastFrame()
        {
            return _device.GetLastFrame();
        }
        public SEMonitor(SEDevice device)
        {
            _device = device;

            // The first lambda reports whether any video subscriber exists; ActionRepeater gets it
            // together with UpdateCameraImage and a 0.05 s period.
            _getVideoFrameRepeater = new ActionRepeater(() => _videoMonitorFrameReceived != null,
                                                        UpdateCameraImage,
                                                        TimeSpan.FromSeconds(0.05));
        }
        
        /// <summary> Fires whenever there is a new gaze frame available.</summary>
        public event EventHandler<AdvancedFrameEventArgs> AdvancedMonitorFrame
        {
            add
            {
                // Handlers attach directly to the device and are raised from its packet handler at
                // most once per 300 ms.
                _device.AdvancedFrame += value;
            }
            remove
            {
                _device.AdvancedFrame -= value;
            }
        }

        /// <summary> Fires whenever there is a new gaze frame available.</summary>
        public event EventHandler<FrameEventArgs> FrameRefresh
        {
            add
            {
                // Forwarded to the device's FrameReceived event.
                _device.FrameReceived += value;
            }
            remove
            {
                _device.FrameReceived -= value;
            }
        }

        public double MonitorImageScale
        {
            get => 1;
        }

        public bool FlipImage
        {
            get => false;
        }

        /// <summary>
        /// Backing delegate, read outside the lock by the repeater condition and by
        /// UpdateCameraImage.
        /// </summary>
        private event EventHandler<VideoMonitorFrameArgs> _videoMonitorFrameReceived;
        public event EventHandler<VideoMonitorFrameArgs> VideoMonitorFrameReceived
        {
            add
            {
                lock (_videoFramesTaskLock)
                {
                    _videoMonitorFrameReceived += value;
                    UpdateGetVideoFrameTask(_videoMonitorFrameReceived != null);
                }
            }
            remove
            {
                lock (_videoFramesTaskLock)
                {
                    _videoMonitorFrameReceived -= value;
                    UpdateGetVideoFrameTask(_videoMonitorFrameReceived != null);
                }
            }
        }

        private void UpdateGetVideoFrameTask(bool startTask)
        {
            // Starts a task only when none exists. Passing false never stops a running task; its
            // continuation checks the subscribers again when it ends.
            if (_getVideoFramesTask == null & startTask)
            {
                _getVideoFramesTask = _getVideoFrameRepeater.StartNewTask();
                // The continuation takes the same lock, so it cannot interleave with add or
                // remove.
                _getVideoFramesTask.ContinueWith(t =>
                {
                    lock (_videoFramesTaskLock)
                    {
                        _getVideoFramesTask = null;
                        UpdateGetVideoFrameTask(_videoMonitorFrameReceived != null);
                    }
                });
            }
        }

        private void UpdateCameraImage()
        {
            // No image is requested while the device ignores monitor frames.
            var cameraImage = !_device.IgnoreMonitorFrames ? SEWrapper.GetCameraImage(0.2f) : null;
            if (cameraImage != null)
            {
                // Only the decoded bytes, width and height are passed on; stride and cameraIndex
                // are not.
                _videoMonitorFrameReceived?.Invoke(this, new VideoMonitorFrameByteArgs()
                {
                    Data = cameraImage.GetData(),
                    Width = cameraImage.width,
                    Height = cameraImage.height,
                });
            }
        }

        /// <summary>
        /// Recomputed on every enumeration, so NormalVideoMonitor appears or disappears with the
        /// staged reflection-reduction setting.
        /// </summary>
        public IEnumerable<EyeGazeMonitorType> SupportedMonitorTypes
        {
            get
            {
                yield return EyeGazeMonitorType.AdvancedMonitor;

                yield return EyeGazeMonitorType.FlippedVideoMonitor;

                if (!_device.IsReflectionReductionEnabled())
                {
                    yield return EyeGazeMonitorType.NormalVideoMonitor;
                }
            }
        }
    }
}
