// Stands in for an eye tracker and its driver (a device, whose real drivers are SyreVan.EyeGaze.Desktop): a polling eye gaze
// device whose frames are the gaze samples the test puts in front of it, its calibrator, its monitor, the
// camera service that makes cameras over them, and the computer's power and hardware events.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Desktop;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Tests
{
    /// <summary>One sample in front of the tracker: where the user looks (null: no gaze) and where the eyes are.</summary>
    public record Sample(Point? Gaze, DateTime Time, Point? LeftEye = null, Point? RightEye = null, double? Distance = null, int? DistanceCm = null);

    /// <summary>
    /// A polling device whose frames come from a queue the test fills: each GetFrame takes at most
    /// one queued sample, and an empty queue yields no frame. It also keeps a lights flag for
    /// ILightsControl.
    /// </summary>
    public sealed class StandInEyeTracker : PollingEyeGazeDevice, ILightsControl, IGazeAwareDevice
    {
        /// <summary>
        /// Concurrent because the test thread enqueues while polling dequeues, possibly on another
        /// thread.
        /// </summary>
        private readonly ConcurrentQueue<Sample> _samples = new ConcurrentQueue<Sample>();
        private bool _lights;

        public StandInEyeTracker(EyeGazeCameraType type) : base(type)
        {
            // Sets the base's per-frame time to 5 ms, so queued samples are picked up soon after
            // they are added.
            _timePerFrame = TimeSpan.FromMilliseconds(5);
        }

        /// <summary>How often the base class checks the connection (shared by all devices).</summary>
        public static TimeSpan ConnectionCheckFrequency
        {
            // This writes a static base field, so it changes the value for every device in the
            // process.
            set => _connectionCheckFrequency = value;
        }

        /// <summary>
        /// Drives Connect, IsConnectedInternal and the service's IsAvailable; setting it false
        /// makes the next connection check fail.
        /// </summary>
        public bool IsPluggedIn { get; set; } = true;
        /// <summary>
        /// Holds each goingToSleep flag in the order received.
        /// </summary>
        public List<bool> PowerChanges { get; } = new List<bool>();
        public int Refreshes { get; private set; }

        public void Look(Sample sample) => _samples.Enqueue(sample);

        /// <summary>
        /// Stamps the sample with the current time, while the Sample overload keeps the caller's
        /// time.
        /// </summary>
        public void Look(Point? gaze, Point? leftEye = null, Point? rightEye = null) => Look(new Sample(gaze, DateTime.Now, leftEye, rightEye));

        protected override bool Connect() => IsPluggedIn;

        protected override void Disconnect()
        {
        }

        protected override bool IsConnectedInternal() => IsPluggedIn;

        protected override FrameEventArgs GetFrame()
        {
            // Null means no frame for this poll when the queue is empty.
            if (!_samples.TryDequeue(out var s))
            {
                return null;
            }
            // A missing eye becomes Found false with a default position, and the frame carries the
            // token of the current frame cancellation source.
            var frame = new AdvancedFrameEventArgs(s.Time, _frameCancellationTokenSource.Token, s.Gaze.HasValue, s.Gaze ?? default)
            {
                LeftEyeFound = s.LeftEye.HasValue,
                RightEyeFound = s.RightEye.HasValue,
                NormalizedLeftEye = s.LeftEye ?? default,
                NormalizedRightEye = s.RightEye ?? default,
                NormalizedDistance = s.Distance,
            };
            // Position readings are added only when DistanceCm is set. The normalised Distance
            // must then be set too, or .Value throws InvalidOperationException.
            if (s.DistanceCm.HasValue)
            {
                frame.Distance = new AdvanceMonitorInfoValue(s.DistanceCm, s.Distance.Value.ToDistanceQuality());
                // A found eye reports visibility 0.8 (shown as 85, good) and a missing one 0.0 (no
                // value, poor).
                frame.LeftEyeVisibility = (s.LeftEye.HasValue ? 0.8 : 0.0).ToEyeVisibilityInfo();
                frame.RightEyeVisibility = (s.RightEye.HasValue ? 0.8 : 0.0).ToEyeVisibilityInfo();
                // Head angle is always zero.
                frame.HeadAngle = new AdvanceMonitorInfoValue(0);
            }
            return frame;
        }

        /// <summary>
        /// Only records the flag; nothing else is done on sleep or wake.
        /// </summary>
        public override void PowerStatusChanged(bool goingToSleep) => PowerChanges.Add(goingToSleep);

        /// <summary>
        /// Counts the refresh, then starts polling again.
        /// </summary>
        public override void RefreshConnection()
        {
            Refreshes++;
            Start();
        }

        public bool GetLightsStatus() => _lights;

        public void SetLightsStatus(bool value) => _lights = value;
    }

    /// <summary>
    /// The tracker's calibrator: shows each target, collects the gaze samples given during the fixation and
    /// scores each target by the samples' mean distance from it.
    /// </summary>
    public sealed class StandInCalibrator : ClientControlledCalibratorBase, ICanImproveCurrentCalibration, IRequiresCalibrationCalculation
    {
        private readonly StandInEyeTracker _tracker;
        /// <summary>
        /// Keyed by target position, so walking a target again replaces its earlier result instead
        /// of adding a second one.
        /// </summary>
        private readonly Dictionary<Point, CalibrationPointResult> _results = new Dictionary<Point, CalibrationPointResult>();

        public StandInCalibrator(StandInEyeTracker tracker)
        {
            _tracker = tracker;
        }

        /// <summary>
        /// Counts CalculateCalibration calls.
        /// </summary>
        public int Calculations { get; private set; }

        /// <summary>What the tracker reports when a calibration that saw the user ends; unset, it is valid.</summary>
        public CalibrationResult? Reports { get; set; }

        protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings, Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points)
        {
            var result = Walk(settings, isAnimating, points);
            // A valid walk is reported as Reports when that is set; Canceled and Failed pass
            // through unchanged.
            return result == CalibrationResult.ValidCalibration ? Reports ?? result : result;
        }

        public override void CalibrateInternal(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            // This path fixes FixationTime at 300 ms, which stays in effect for later walks, and
            // reports through CalibrationResultReceived instead of returning.
            FixationTime = 300;
            var result = Walk(settings, () => false, recalibrationPoints);
            FireCalibrationResultReceived(result == CalibrationResult.ValidCalibration ? Reports ?? result : result);
        }

        private CalibrationResult Walk(IEyeGazeSettings settings, Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points)
        {
            // Recalibration uses only the given points' positions; with none, the pattern in
            // settings supplies the targets.
            var targets = points?.Select(p => p.Position).ToList() ?? DefaultCalibrationPatterns.GetPoints(settings.CalibrationPattern);
            for (var i = 0; i < targets.Count; i++)
            {
                var gaze = new List<Point>();
                // Collects gaze only while this target is shown; frames arrive from the tracker's
                // polling, hence the lock on the list.
                EventHandler<FrameEventArgs> collect = (s, f) =>
                {
                    if (f.GazeFound)
                    {
                        lock (gaze) gaze.Add(f.GazePoint);
                    }
                };
                _tracker.FrameReceived += collect;
                // The target is announced first, and the fixation clock starts only once
                // isAnimating turns false.
                FireTargetChanged(new TargetChangedEventArgs(i, targets[i]));
                WaitWhile(isAnimating);
                var start = DateTime.Now;
                WaitWhile(() => (DateTime.Now - start).TotalMilliseconds < FixationTime);
                // Unsubscribing before the checks means no further samples can join the list.
                _tracker.FrameReceived -= collect;
                // Any status other than Calibrating after the wait ends the walk as Canceled,
                // before this target is scored.
                if (Status != CalibrationStatus.Calibrating)
                {
                    return CalibrationResult.Canceled;
                }
                // A target with no gaze fails the whole calibration; results from earlier targets
                // stay in the dictionary.
                if (gaze.Count == 0)
                {
                    return CalibrationResult.Failed;
                }
                lock (gaze)
                {
                    // The error is the mean distance of the samples from the target, in the
                    // targets' units. For example, samples at 0.52 and 0.48 around a 0.5 target
                    // average 0.02, which scores 0.941192 and is not bad.
                    _results[targets[i]] = new CalibrationPointResult(targets[i], gaze.Average(p => MathEx.Distance(p, targets[i])));
                }
            }
            return CalibrationResult.ValidCalibration;
        }

        /// <summary>
        /// ToList returns a new list, so callers get a snapshot of the results so far.
        /// </summary>
        public IEnumerable<CalibrationPointResult> GetCalibrationPointResults() => _results.Values.ToList();

        public bool DetailedCalibrationResultsSupported => true;

        /// <summary>
        /// Only targets scored as bad, such as one with an error of 0.1.
        /// </summary>
        public IEnumerable<CalibrationPointResult> GetPointsToImprove() => _results.Values.Where(r => r.IsBad).ToList();

        public Task<bool> CalculateCalibration()
        {
            Calculations++;
            // Succeeds only when at least one target has a result; the task is already complete
            // when returned.
            return Task.FromResult(_results.Count > 0);
        }
    }

    /// <summary>The tracker's monitor: the eyes in each frame, and the frames that measure the user's position.</summary>
    public sealed class StandInMonitor : CustomEyeGazeMonitorBase, IAdvancedCustomMonitor
    {
        /// <summary>
        /// Keeps the latest measured frame; one older than half a second reads back as null.
        /// </summary>
        private readonly LastFrameStorage _lastFrame = new LastFrameStorage();

        public StandInMonitor(StandInEyeTracker tracker)
        {
            // Every frame refreshes the monitor, but only advanced frames with a Distance reading
            // become the last frame and raise AdvancedMonitorFrame, so samples without DistanceCm
            // never reach them.
            tracker.FrameReceived += (s, f) =>
            {
                FireFrameRefresh(f);
                if (f is AdvancedFrameEventArgs advanced && advanced.Distance != null)
                {
                    _lastFrame.SetLastFrame(advanced);
                    AdvancedMonitorFrame?.Invoke(this, advanced);
                }
            };
        }

        public override double MonitorImageScale => 1.0;

        public event EventHandler<AdvancedFrameEventArgs> AdvancedMonitorFrame;

        public AdvancedFrameEventArgs GetLastFrame() => _lastFrame.GetLastFrame();

        public bool FlipImage => false;

        /// <summary>
        /// There is no video: handlers are accepted and discarded, so this event never fires.
        /// </summary>
        public event EventHandler<VideoMonitorFrameArgs> VideoMonitorFrameReceived { add { } remove { } }

        /// <summary>
        /// The first entry is the fallback when a requested type is not listed.
        /// </summary>
        public IEnumerable<EyeGazeMonitorType> SupportedMonitorTypes => new[] { EyeGazeMonitorType.FaceMonitor, EyeGazeMonitorType.EyesMonitor };
    }

    /// <summary>The manufacturer's own monitor window.</summary>
    public sealed class StandInMonitorWindow : IAutoEyeGazeMonitorImplementation
    {
        public bool IsShown { get; set; }
        public Rect Position { get; private set; }
        public Size ActualSize => Position.Size;
        public double MaxWidth => 400;
        public double MaxHeight => 300;
        /// <summary>
        /// The centre flag is ignored and the rect is stored as given.
        /// </summary>
        public void SetPosition(Rect rect, bool centre) => Position = rect;
    }

    /// <summary>A camera service over one stand-in tracker; its monitor is the custom one, or the manufacturer's window.</summary>
    public sealed class StandInCameraService : EyeGazeCameraServiceBase, IAutoDetectable
    {
        private readonly IEyeGazeMonitor _monitor;

        public StandInCameraService(IHardwareEvents hardwareEvents, EyeGazeCameraType type, bool manufacturerMonitor = false) : base(hardwareEvents)
        {
            Type = type;
            Tracker = new StandInEyeTracker(type);
            Calibrator = new StandInCalibrator(Tracker);
            // Null for services without the manufacturer's window.
            MonitorWindow = manufacturerMonitor ? new StandInMonitorWindow() : null;
            _monitor = manufacturerMonitor ? new AutoEyeGazeMonitor(MonitorWindow) : new StandInMonitor(Tracker);
        }

        public EyeGazeCameraType Type { get; }
        public StandInEyeTracker Tracker { get; }
        public StandInCalibrator Calibrator { get; }
        public StandInMonitorWindow MonitorWindow { get; }
        public IEyeGazeSettings AppliedSettings { get; private set; }
        public int Stops { get; private set; }

        /// <summary>
        /// Detection follows the tracker's plug state.
        /// </summary>
        public bool IsAvailable() => Tracker.IsPluggedIn;

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings settings, bool isComputerControl)
        {
            // Polling starts before the camera is built, and every camera from this service shares
            // the same tracker, calibrator and monitor, plus a blink detector made from the
            // settings.
            Tracker.Start();
            return new EyeGazeCamera(Tracker, Calibrator, _monitor, CreateGenericBlinkDetector(settings), _hardwareEvents);
        }

        /// <summary>
        /// The full list of speeds, for either kind of calibration.
        /// </summary>
        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration) => AllCalibrationSpeeds;
        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns => DefaultCalibrationPatterns.DefaultPatterns;
        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays => CustomCalibrationDisplays.Concat(ManufacturerCalibrationDisplays);
        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes => new[] { EyeGazeEyeType.BothEyes, EyeGazeEyeType.LeftEye, EyeGazeEyeType.RightEye };
        public override bool SupportsLightsControl => true;
        public override TimeSpan TakeLastFrameTime => TimeSpan.FromMilliseconds(40);
        /// <summary>
        /// Only keeps the reference; nothing is passed on to the tracker.
        /// </summary>
        public override void ApplySettings(IEyeGazeSettings settings) => AppliedSettings = settings;

        public override void StopService()
        {
            // Counts the stop, then stops the tracker.
            Stops++;
            Tracker.Stop(true);
        }
    }

    /// <summary>A tracker that sends frames as they come, like the event-driven drivers.</summary>
    public sealed class StandInEventTracker : EventDrivenEyeGazeDevice
    {
        /// <summary>
        /// The camera type is fixed and is not taken from the caller.
        /// </summary>
        public StandInEventTracker() : base(EyeGazeCameraType.Irisbond)
        {
        }

        public void Look(Point gaze)
        {
            // Frames carry the current time and GazeFound true, so this tracker cannot send a lost
            // gaze.
            FireFrameReceived(CreateFrameEventArgs(DateTime.Now, true, gaze));
            ResetTimer();
        }

        /// <summary>
        /// Connection always succeeds, and the handler hooks do nothing because frames come only
        /// from Look.
        /// </summary>
        protected override bool Connect() => true;

        protected override void Disconnect()
        {
        }

        protected override void AttachFrameEventHandlers()
        {
        }

        protected override void DetachFrameEventHandlers()
        {
        }
    }

    /// <summary>The computer's power and plug events.</summary>
    public sealed class StandInHardwareEvents : IHardwareEvents
    {
        public event EventHandler<PowerModeChangedEventArgs> PowerModeChanged;
        public event EventHandler HardwareChanged;
        /// <summary>
        /// Both raisers do nothing when no handler is attached, because of the null-conditional
        /// invoke.
        /// </summary>
        public void Sleep(bool sleep) => PowerModeChanged?.Invoke(this, new PowerModeChangedEventArgs(sleep));
        public void PlugChanged() => HardwareChanged?.Invoke(this, EventArgs.Empty);
    }
}
