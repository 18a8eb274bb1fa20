/*
 * Feeds live eye-position frames to the monitor view while the device is running. It follows the
 * device's status events. It attaches to the wrapper's monitor refresh event only in the Running
 * state and detaches in any other state. Each tracking status becomes normalized eye positions and
 * a clamped distance in a raised frame event.
 */
using System;
using System.Threading;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.MyGaze
{
    public class MyGazeMonitor : CustomEyeGazeMonitorBase, IDisposable
    {
        private const double DistanceRange = 2;
        private const double OptimumDistance = 0;

        /// <summary>
        /// Guards against attaching the refresh handler twice and records whether it must be
        /// detached.
        /// </summary>
        private bool _refreshing;
        private readonly MyGazeDevice _device;
        private readonly CustomMonitorDistances _customMonitorDistances 
            = new CustomMonitorDistances(DistanceRange, OptimumDistance);

        internal MyGazeMonitor(MyGazeDevice device)
        {
            _device = device;
            _device.ConnectionStatusChanged += OnConnectionStatusChanged;
        }

        private void OnConnectionStatusChanged(object sender, ComponentModel.ValueEventArgs<EyeGazeDeviceStatus> args)
        {
            // Any status other than Running detaches the handler if it is attached; repeated
            // Running events do nothing.
            if (args.Value == EyeGazeDeviceStatus.Running && !_refreshing)
            {
                MyGazeWrapper.MonitorFrameRefresh += HandleMonitorFrameRefresh;
                _refreshing = true;
            }
            else if(_refreshing)
            {
                MyGazeWrapper.MonitorFrameRefresh -= HandleMonitorFrameRefresh;
                _refreshing = false;
            }
        }

        private void HandleMonitorFrameRefresh(object sender, MonitorImageEventArgs args)
        {
            var trackingStatus = default(TrackingStatusStruct);
            // Frames whose status read fails are dropped without raising an event.
            if (MyGazeWrapper.GetTrackingStatus(ref trackingStatus) != MyGazeReturnCode.RET_SUCCESS)
            {
                return;
            }

            // Relative positions are mapped onto 0..1 with Y flipped: X values of -1, 0 and 1 give
            // 0, 0.5 and 1, while a Y of 1 gives 0 at the top.
            var fArgs = new FrameEventArgs(DateTime.MinValue, CancellationToken.None, false, new Point())
            {
                LeftEyeFound = trackingStatus.leftEye.validity == 1,
                RightEyeFound = trackingStatus.rightEye.validity == 1,
                NormalizedLeftEye = new Point(
                    trackingStatus.leftEye.relativePositionX * .5 + .5, // left/right
                    .5 - trackingStatus.leftEye.relativePositionY * .5), // top/down, originally down/top
                NormalizedRightEye = new Point(
                    trackingStatus.rightEye.relativePositionX * .5 + .5, 
                    .5 - trackingStatus.rightEye.relativePositionY * .5), // top/down, originally down/top
            };

            // Only a valid eye's Z is passed; an invalid eye is passed as null.
            fArgs.NormalizedDistance = _customMonitorDistances.ToClampedNormalizedDistance(
                fArgs.LeftEyeFound ? trackingStatus.leftEye.relativePositionZ : (double?)null,
                fArgs.RightEyeFound ? trackingStatus.rightEye.relativePositionZ : (double?)null);

            FireFrameRefresh(fArgs);
        }

        
        public void Dispose()
        {
            _device.ConnectionStatusChanged -= OnConnectionStatusChanged;
            // Passing Unknown runs the detach branch, so a refresh handler that is still attached
            // gets removed.
            OnConnectionStatusChanged(null, new ComponentModel.ValueEventArgs<EyeGazeDeviceStatus>(EyeGazeDeviceStatus.Unknown));
        }

        public override double MonitorImageScale => 0.2;
    }
}
