/*
 * Turns raw eye-status callbacks from the Alea API into eye-position and distance frames for a
 * custom monitor view, averaged over a short time window. The FrameRefresh add and remove
 * accessors drive the wiring: they attach the status callback while handlers exist and detach it
 * when none remain. Each callback builds a raw frame, adds it to a shared list of recent frames,
 * trims that list to the stabilisation window and raises an averaged frame.
 */
using Alea.Api;
using SyreVan.EyeGaze.Monitor;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.Alea
{
    /// <summary>
    /// Manages Alea's custom monitor settings by framing them in the coordinate space of the primary display.
    /// </summary>
    public class AleaCustomMonitor : CustomEyeGazeMonitorBase
    {
        /// <inheritdoc />
        public override double MonitorImageScale => 0.2;

        /// <inheritdoc />
        public override event EventHandler<Device.FrameEventArgs> FrameRefresh
        {
            add
            {
                _frameRefresh += value;
                UpdateEyeStatusEventHandler();
            }

            remove
            {
                _frameRefresh -= value;
                UpdateEyeStatusEventHandler();
            }
        }

        // true only if we have attached the OnEyeStatusReceived event handler
        private bool _eyeStatusEventAttached;

        /// <summary>
        /// Attaches the status callback once when FrameRefresh gains handlers and detaches it when
        /// none remain; the flag stops a second attach when more handlers are added, which would
        /// deliver each callback twice.
        /// </summary>
        private void UpdateEyeStatusEventHandler()
        {
            if (_eyeStatusEventAttached == false && _frameRefresh != null)
            {
                AleaWrapper.EyeStatusReceived += OnEyeStatusReceived;
                _eyeStatusEventAttached = true;
                return;
            }

            if (_eyeStatusEventAttached && _frameRefresh == null)
            {
                AleaWrapper.EyeStatusReceived -= OnEyeStatusReceived;
                _eyeStatusEventAttached = false;
            }
        }

        /// <summary>
        /// Y is flipped with 1.0 - y, and an eye counts as found only when its X, Y and Z are all
        /// non-negative, so any negative coordinate marks it missing.
        /// </summary>
        private void OnEyeStatusReceived(ref EyeStatus status, IntPtr userData)
        {
            // As this class is using the Alea API it is framing everything in the primary display's coordinate space
            var frame = new Device.FrameEventArgs(DateTime.Now, System.Threading.CancellationToken.None, false, new Point())
            {
                NormalizedLeftEye = new Point(status.leftEyeX, 1.0 - status.leftEyeY),
                NormalizedRightEye = new Point(status.rightEyeX, 1.0 - status.rightEyeY),
                LeftEyeFound = status.leftEyeX >= 0 && status.leftEyeY >= 0 && status.leftEyeZ >= 0,
                RightEyeFound = status.rightEyeX >= 0 && status.rightEyeY >= 0 && status.rightEyeZ >= 0,
            };

            // Distance is passed only for found eyes, so a missing eye's negative Z never reaches
            // the normalization.
            double? leftDistance = frame.LeftEyeFound ? status.leftEyeZ : null;
            double? rightDistance = frame.RightEyeFound ? status.rightEyeZ : null;
            frame.NormalizedDistance = _customMonitorDistances.ToClampedNormalizedDistance(leftDistance, rightDistance);

            _lastFrames.Add(frame);
            // Trims by age relative to the newest frame: with frames at 0, 40 and 120 ms, the 0 ms
            // frame goes because 0 + 100 < 120, while the 40 ms frame stays.
            _lastFrames.RemoveAll(f => f.TimeStamp + StabilisationDuration < frame.TimeStamp);

            // Each eye is averaged only over frames that found it; if none in the window did, the
            // current raw position is used and the eye is reported as not found.
            var haveLeftEyeFrame = _lastFrames.Exists(f => f.LeftEyeFound);
            var haveRightEyeFrame = _lastFrames.Exists(f => f.RightEyeFound);

            var averagedFrame = new Device.FrameEventArgs(frame.TimeStamp, frame.CancellationToken, false, new Point())
            {
                NormalizedLeftEye = haveLeftEyeFrame ? new Point(
                    _lastFrames.Where(f => f.LeftEyeFound).Select(f => f.NormalizedLeftEye.X).Average(),
                    _lastFrames.Where(f => f.LeftEyeFound).Select(f => f.NormalizedLeftEye.Y).Average())
                    : frame.NormalizedLeftEye,

                NormalizedRightEye = haveRightEyeFrame ? new Point(
                    _lastFrames.Where(f => f.RightEyeFound).Select(f => f.NormalizedRightEye.X).Average(),
                    _lastFrames.Where(f => f.RightEyeFound).Select(f => f.NormalizedRightEye.Y).Average())
                    : frame.NormalizedRightEye,

                LeftEyeFound = haveLeftEyeFrame,
                RightEyeFound = haveRightEyeFrame,

                NormalizedDistance = _lastFrames.Select(f => f.NormalizedDistance).Average()
            };

            _frameRefresh?.Invoke(this, averagedFrame);
        }

        private readonly CustomMonitorDistances _customMonitorDistances = new CustomMonitorDistances(DistanceRange, OptimumDistance);
        private List<Device.FrameEventArgs> _lastFrames = new List<Device.FrameEventArgs>();
        private event EventHandler<Device.FrameEventArgs> _frameRefresh;

        /// <summary>
        /// Width of the averaging window used by the trim above.
        /// </summary>
        private static readonly TimeSpan StabilisationDuration = TimeSpan.FromMilliseconds(100);
        private const double DistanceRange = 1.0;
        private const double OptimumDistance = 0.5;
    }
}
