namespace SyreVan.EyeGaze.Monitor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Device;
    using Common;
    using Services;
    using SyreVan.Threading;
    using static SyreVan.Translation.StringTranslator;

    /// <summary>
    /// Turns monitor refresh frames into UI state for the face or eyes monitor. It estimates a
    /// missing eye from the last offset between the eyes, reuses the last positions when both eyes
    /// are lost, and flags frame edges the eyes come close to. Results are built on the calling
    /// thread and published through the UI dispatcher.
    /// </summary>
    public class EyeGazeCustomMonitorViewModel : MonitorViewModelBase
    {
        /// <summary>
        /// Normalized horizontal gap assumed between the eyes until a frame shows both.
        /// </summary>
        private const double FallbackNormalizedDistanceBetweenEyes = 0.2;
        private readonly ICustomEyeGazeMonitor _customEyeGazeMonitor;

        /// <summary>
        /// Right eye minus left eye. It stays null until the first frame with both eyes found.
        /// </summary>
        private Point? _lastOffset;
        private Point _lastLeftEye;
        private Point _lastRightEye;
        private double? _distanceRatio;
        private CustomMonitorFrame _monitorframe;
        
        public override EyeGazeMonitorType MonitorType { get; }
        public double MonitorImageScale => _customEyeGazeMonitor.MonitorImageScale;

        public EyeGazeCustomMonitorViewModel(ICustomEyeGazeMonitor eyeGazeMonitor, bool usePositioningGuideStyle = true, EyeGazeMonitorType monitorType = EyeGazeMonitorType.FaceMonitor)
            : base(eyeGazeMonitor, usePositioningGuideStyle)
        {
            _customEyeGazeMonitor = eyeGazeMonitor;
            MonitorType = monitorType;
            // Only face and eyes monitors are accepted. Any other type throws after the base
            // constructor has already run.
            switch (monitorType)
            {
                case EyeGazeMonitorType.FaceMonitor:
                case EyeGazeMonitorType.EyesMonitor:
                    AddDisposableEventHandler<EventHandler<FrameEventArgs>>(
                        a => _customEyeGazeMonitor.FrameRefresh += a,
                        a => _customEyeGazeMonitor.FrameRefresh -= a,
                        HandleRefresh);
                    break;
                default:
                    throw new ArgumentException("EyeGazeCustomMonitorViewModel can only be of type face or eyes");
            }
        }
        
        protected override string GetWarningMessage(bool eyesFound)
        {
            if (eyesFound)
            {
                return null;
            }

            return T("No eyes detected", "User Settings Access Eye Gaze");
        }

        public override double? DistanceRatio
        {
            get => _distanceRatio;
            set
            {
                _distanceRatio = value;
                NotifyOfPropertyChange();
            }
        }

        public CustomMonitorFrame MonitorFrame
        {
            get => _monitorframe;
            set
            {
                _monitorframe = value;
                NotifyOfPropertyChange();
            }
        }
        
        private void HandleRefresh(object sender, FrameEventArgs args)
        {
            var leftEye = new Point(args.NormalizedLeftEye.X, args.NormalizedLeftEye.Y);
            var rightEye = new Point(args.NormalizedRightEye.X, args.NormalizedRightEye.Y);

            if (args.LeftEyeFound && args.RightEyeFound)
            {
                // Example: left (0.4, 0.5) and right (0.6, 0.5) give an offset of (0.2, 0).
                _lastOffset = new Point(rightEye.X - leftEye.X, rightEye.Y - leftEye.Y);
            }
            if (!_lastOffset.HasValue)
            {
                _lastOffset = new Point(FallbackNormalizedDistanceBetweenEyes, 0);
            }

            if (!args.LeftEyeFound && args.RightEyeFound)
            {
                // With that offset and only the right eye found at (0.7, 0.5), the left eye is
                // estimated at (0.5, 0.5).
                leftEye = new Point(args.NormalizedRightEye.X - _lastOffset.Value.X, args.NormalizedRightEye.Y - _lastOffset.Value.Y);
            }
            // With neither eye found, the else branch reuses the last positions. Before any eye
            // has ever been seen, these are the default (0, 0) points.
            if (!args.RightEyeFound && args.LeftEyeFound)
            {
                rightEye = new Point(args.NormalizedLeftEye.X + _lastOffset.Value.X, args.NormalizedLeftEye.Y + _lastOffset.Value.Y);
            }
            //Use last known eye positions if we lose both eyes
            else if (!args.LeftEyeFound && !args.RightEyeFound)
            {
                leftEye = _lastLeftEye;
                rightEye = _lastRightEye;
            }

            // Estimated positions are stored too, so estimates can carry forward across frames.
            _lastLeftEye = leftEye;
            _lastRightEye = rightEye;

            // The point values are captured before dispatch, so later frames cannot change what
            // this update shows.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                // The base setter ignores false for a second after the last accepted value. So
                // EyesFound can still read true here, and the warnings below are then computed
                // from the reused positions.
                EyesFound = args.LeftEyeFound || args.RightEyeFound;
                DistanceRatio = args.NormalizedDistance;
                MonitorFrame = new CustomMonitorFrame
                {
                    LeftEye = leftEye,
                    RightEye = rightEye,
                    LeftEyeFound = args.LeftEyeFound,
                    RightEyeFound = args.RightEyeFound,
                    LeftEyeQuality = (args as AdvancedFrameEventArgs)?.LeftEyeVisibility?.Quality,
                    RightEyeQuality = (args as AdvancedFrameEventArgs)?.RightEyeVisibility?.Quality,
                    ProximityWarnings = EyesFound
                        ? FindProximityWarningBounds(leftEye, rightEye).ToList()
                        : new List<MonitorBounds>(),
                };
            });
        }

        /// <summary>
        /// Uses a normalized margin of 0.15 on each side, and either eye can trigger a warning.
        /// Example: left (0.1, 0.9) and right (0.3, 0.9) yield Left and Bottom.
        /// </summary>
        private static IEnumerable<MonitorBounds> FindProximityWarningBounds(Point left, Point right)
        {
            if (left.X < 0.15 || right.X < 0.15)
            {
                yield return MonitorBounds.Left;
            }

            if (left.X > 0.85 || right.X > 0.85)
            {
                yield return MonitorBounds.Right;
            }

            if (left.Y < 0.15 || right.Y < 0.15)
            {
                yield return MonitorBounds.Top;
            }

            if (left.Y > 0.85 || right.Y > 0.85)
            {
                yield return MonitorBounds.Bottom;
            }
        }
    }
}
