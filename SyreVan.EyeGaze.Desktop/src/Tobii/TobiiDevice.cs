/*
 * Drives a Tobii screen-based eye tracker through the base event-driven device lifecycle. Connect
 * initialises the native API, takes the first tracker listed and rejects serial numbers the
 * whitelist refuses. ConfigureDevice then applies a display area and saved calibration. Native
 * gaze callbacks arrive through OnGazePointReceived, are optionally smoothed and raised as frames,
 * while eye-position callbacks feed the separate MonitorFrame event.
 * AdditionalProcessingOnCameraThread pumps the native callbacks and recovers lost connections, and
 * Disconnect disposes the tracker before terminating the API.
 */
using System.Linq;
using SyreVan.Common;
using SyreVan.Configuration;
using SyreVan.EyeGaze.Desktop.Util;
using KnownDevice = SyreVan.EyeGaze.Desktop.Util.KnownDevice;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Desktop.Tobii;

public class TobiiDevice : EventDrivenEyeGazeDevice
{
    /// <summary>
    /// Both values go to CustomMonitorDistances, which turns eye z-distances into the clamped
    /// NormalizedDistance of monitor frames.
    /// </summary>
    private const double DistanceRange = 1d;
    private const double OptimumDistance = 0.5;
    private KnownDevice.DeviceInfo _deviceInfo = null!;
    /// <summary>
    /// Set by RefreshConnection so the next Connect lists trackers with the reconnection timeout
    /// instead of the normal one; cleared once Connect reaches the listing.
    /// </summary>
    private bool _reconnection;
    /// <summary>
    /// Updated by each Connect that creates a tracker, and true when the whitelist rejects its
    /// serial number; while true, StatusText reports an incompatible tracker.
    /// </summary>
    private bool _incompatibleTracker;
    private readonly CustomMonitorDistances _customMonitorDistances = new(DistanceRange, OptimumDistance);

    internal GazeSmoother Smoother { get; }

    /// <summary>
    /// Raised only from the monitor-stream callbacks, never for gaze points.
    /// </summary>
    internal event System.EventHandler<FrameEventArgs>? MonitorFrame;
    internal TobiiEyeTracker? Tracker { get; private set; }
    /// <summary>
    /// A G5 tracker handles a wait timeout differently in AdditionalProcessingOnCameraThread.
    /// </summary>
    internal bool IsG5 => Tracker?.Info.generation == "G5";
    internal EyeGazeEyeType SelectedEyeType { get; set; }
    internal string? Licence { get; set; }

    /// <summary>
    /// No pause is added between camera-thread passes, because WaitForCallbacks blocks until
    /// callbacks arrive or it times out.
    /// </summary>
    protected override System.TimeSpan DelayBetweenAdditionalProcessing { get { return System.TimeSpan.Zero; } }

    public override void SetTrackingType(EyeGazeEyeType trackingType) => SelectedEyeType = trackingType;

    public override string StatusText => _incompatibleTracker ? StringTranslator.T("Incompatible tracker", "Tobii Error Messages", null, null) : base.StatusText;

    /// <summary>
    /// MaxPointAge starts at zero, which OnGazePointReceived treats as smoothing switched off, so
    /// points pass through raw until a non-zero age is set.
    /// </summary>
    internal TobiiDevice() : base(EyeGazeCameraType.ScreenBased) { Smoother = new GazeSmoother { MaxPointAge = default }; }

    /// <summary>
    /// Acts only when the device is fully stopped; the flag makes that Connect wait with the
    /// reconnection timeout.
    /// </summary>
    public override void RefreshConnection() { if (Status == EyeGazeDeviceStatus.NotRunning) { _reconnection = true; Start(); } }

    protected override bool Connect()
    {
        if (!TobiiWrapper.InitApi()) return false;
        var time = System.DateTime.Now;
        // Trackers are listed until a deadline of now plus the chosen timeout.
        var trackers = TobiiWrapper.ListEyeTrackers(time.Add(_reconnection ? TobiiWrapper.ReconnectionTimeout : TobiiWrapper.ConnectionTimeout));
        _reconnection = false;
        // An empty list fails the connect, and the logging call's result is what Connect returns.
        if (!trackers.Any()) return TobiiWrapper.LogError("No tobii devices detected", false);
        // Only the first listed tracker is used; the licence may be null.
        Tracker = TobiiWrapper.Create(trackers.First(), Licence);
        if (Tracker == null) return false;
        // The assignment inside the condition records the whitelist verdict for StatusText before
        // failing the connect.
        if (_incompatibleTracker = !TobiiWhitelist.IsConnectionAllowed(Tracker.Info.serial_number)) return false;
        // May be null on a machine that is not recognised; ConfigureDevice and the log line below
        // both allow for that.
        _deviceInfo = KnownDevice.KnownDevices.GetDeviceInfo();
        ConfigureDevice();
        // ResetTimer is also called on every gaze point received.
        ResetTimer();
        Logger.Instance.Info($"Connected to {Tracker.Info.ToLogString()} MachineId:\"{WmiWrapper.ComputerSystemProductName}\" IsKnownDevice={_deviceInfo != null} MonitorStream={Tracker.MonitorStream}");
        return true;
    }

    protected override void AttachFrameEventHandlers()
    {
        // Gaze points are always subscribed, but only the monitor stream TobiiEyeTracker chose at
        // construction is, so at most one position handler is attached.
        Tracker!.GazePointReceived += OnGazePointReceived;
        if (Tracker.MonitorStream == global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_USER_POSITION_GUIDE)
            Tracker.UserPositionGuide += OnUserPositionGuide;
        else if (Tracker.MonitorStream == global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_EYE_POSITION_NORMALIZED)
            Tracker.EyePositionReceived += OnEyePositionNormalized;
    }

    protected override void DetachFrameEventHandlers()
    {
        // Mirrors the conditions in AttachFrameEventHandlers, and MonitorStream is fixed for a
        // tracker, so exactly the handlers attached are removed.
        Tracker!.GazePointReceived -= OnGazePointReceived;
        if (Tracker.MonitorStream == global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_USER_POSITION_GUIDE)
            Tracker.UserPositionGuide -= OnUserPositionGuide;
        else if (Tracker.MonitorStream == global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_EYE_POSITION_NORMALIZED)
            Tracker.EyePositionReceived -= OnEyePositionNormalized;
    }

    protected override void AdditionalProcessingOnCameraThread()
    {
        var result = Tracker!.WaitForCallbacks();
        // A timeout on a non-G5 tracker ends the pass with nothing processed, while a G5 falls
        // through to ProcessCallbacks. result is then overwritten by ProcessCallbacks and, after a
        // lost connection, by ReconnectDevice, so the final check judges only the last call made.
        if (result == global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_TIMED_OUT && !IsG5) return;
        // On a lost connection the same context is retried until the reconnection timeout, and
        // success reapplies the display area and calibration through ConfigureDevice.
        if ((result = Tracker.ProcessCallbacks()) == global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_CONNECTION_FAILED)
            if ((result = Tracker.ReconnectDevice(System.DateTime.Now.Add(TobiiWrapper.ReconnectionTimeout))) == global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_NO_ERROR)
                ConfigureDevice();
        // Any remaining error, such as a failed reconnect or another processing error, hands over
        // to the base Reconnect.
        if (result != global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_NO_ERROR) Reconnect();
    }

    public override void PowerStatusChanged(bool goingToSleep)
    {
        // Going to sleep is ignored; on wake the device restarts only if it has already stopped.
        if (!goingToSleep && Status == EyeGazeDeviceStatus.NotRunning)
        {
            Logger.Instance.Info("TobiiDevice.PowerStatusChanged(wake) and device already disconnected, restarting device");
            Start();
        }
    }

    protected override void Disconnect()
    {
        // The tracker is disposed and nulled before the API is terminated.
        if (Tracker != null)
        {
            Tracker.Dispose();
            Tracker = null;
        }
        TobiiWrapper.Terminate();
    }

    private void ConfigureDevice()
    {
        // Set the display area
        var displayArea = _deviceInfo?.TobiiDisplayArea
            ?? TobiiWrapper.CalculateDisplayArea(Tracker!, _deviceInfo);

        // A known device's own display area wins, and otherwise one is calculated from the tracker
        // and the possibly null device info. Only an area actually found is applied, and both old
        // and new areas are logged.
        if (displayArea.HasValue)
        {
            var oldDisplayArea = Tracker!.DisplayArea;
            Tracker.DisplayArea = displayArea.Value;
            Logger.Instance.Info("Changing tobii device display area to " + displayArea.Value.ToLogString() + " from " + oldDisplayArea.ToLogString());
        }
        // The DisplayArea getter returns DefaultDisplayArea when the native read fails, so this
        // also catches an area that could not be read back.
        if (TobiiWrapper.IsDefault(Tracker!.DisplayArea))
            Logger.Instance.Error("Tobii device configuration - display area not set");

        // Load calibration
        LoadCalibrationData();
        // GetCalibrationData returns an empty array on failure, so a failed read logs the same
        // error as having no calibration.
        if (!Tracker.GetCalibrationData().Any())
            Logger.Instance.Error("Tobii device configuration - no calibration data loaded");
    }

    private void OnGazePointReceived(ref global::Tobii.StreamEngine.tobii_gaze_point_t gazeData, System.IntPtr userData)
    {
        ResetTimer();
        var timestamp = System.DateTime.Now;
        var monitorBounds = PrimaryMonitorBounds;
        var point = new Point(gazeData.position.x, gazeData.position.y);
        var valid = gazeData.validity == global::Tobii.StreamEngine.tobii_validity_t.TOBII_VALIDITY_VALID;

        // Smoothing applies only to valid samples and only when MaxPointAge is non-zero.
        // ScreenSize is the larger monitor side, e.g. 1920 for 1920×1080 bounds. Invalid samples
        // keep their raw position and are sent with valid set to false.
        if (valid && Smoother.MaxPointAge != System.TimeSpan.Zero)
        {
            Smoother.ScreenSize = System.Math.Max(monitorBounds.Width, monitorBounds.Height);
            Smoother.AddPoint(point, timestamp);
            point = Smoother.GazePoint;
        }
        // The normalised point is scaled to the primary monitor bounds before the frame is raised.
        FireFrameReceived(CreateFrameEventArgs(timestamp, valid, point.ScaleNormalisedPoint(monitorBounds)));
    }

    /// <summary>
    /// Both stream handlers reduce their data to the same four values, so the rest of the work does
    /// not depend on the stream.
    /// </summary>
    private void OnUserPositionGuide(ref global::Tobii.StreamEngine.tobii_user_position_guide_t data, System.IntPtr userData)
        => OnMonitorPositionChanged(data.left_position_normalized_xyz, data.right_position_normalized_xyz, data.left_position_validity, data.right_position_validity);

    private void OnEyePositionNormalized(ref global::Tobii.StreamEngine.tobii_eye_position_normalized_t data, System.IntPtr userData)
        => OnMonitorPositionChanged(data.left, data.right, data.left_validity, data.right_validity);

    private void OnMonitorPositionChanged(global::Tobii.StreamEngine.TobiiVector3 left, global::Tobii.StreamEngine.TobiiVector3 right, global::Tobii.StreamEngine.tobii_validity_t leftValidity, global::Tobii.StreamEngine.tobii_validity_t rightValidity)
    {
        // Copying the event to a local lets the null check and the call see the same handlers, and
        // no args are built when nobody listens.
        var handler = MonitorFrame;
        if (handler == null) return;
        // These frames carry no gaze: valid is false and the point is default, and only eye
        // positions, found flags and distance are filled.
        var args = CreateFrameEventArgs(System.DateTime.Now, false, default);
        args.NormalizedLeftEye = left.Convert3DPoint();
        args.NormalizedRightEye = right.Convert3DPoint();
        args.LeftEyeFound = leftValidity == global::Tobii.StreamEngine.tobii_validity_t.TOBII_VALIDITY_VALID;
        args.RightEyeFound = rightValidity == global::Tobii.StreamEngine.tobii_validity_t.TOBII_VALIDITY_VALID;
        // An eye not found contributes null instead of its z. For example, a valid left eye at z
        // 0.4 and an invalid right eye pass (0.4, null) to the distance calculation.
        var leftEyeZDistance = !args.LeftEyeFound ? null : (double?)left.z;
        var rightEyeZDistance = !args.RightEyeFound ? null : (double?)right.z;
        args.NormalizedDistance = _customMonitorDistances.ToClampedNormalizedDistance(leftEyeZDistance, rightEyeZDistance);
        handler(this, args);
    }

    /// <summary>Saves the current tobii calibration data</summary>
    /// <param name="pointCount"></param>
    public void SaveCalibrationData(int pointCount)
    {
        // Requires a connected tracker. Empty data, including a failed read, only warns and saves
        // nothing. Otherwise the same bytes and pointCount go to each entry returned for true.
        var data = Tracker!.GetCalibrationData();
        if (!data.Any()) { Logger.Instance.Warn("Attempted to save tobii calibration data, but none found on the tracker"); return; }
        foreach (var c in TobiiApplicationCalibrationDataThief.GetTobiiCalibrationData(true))
            c.Save(data, pointCount);
    }

    /// <summary>Loads saved calibration data (as bytes), and applies it to the tracker</summary>
    public void LoadCalibrationData()
    {
        // Candidates are tried newest Timestamp first, and Any stops at the first Load that
        // returns true, so older data is tried only after newer data fails. Having no candidates
        // at all also logs the error.
        if (!TobiiApplicationCalibrationDataThief.GetTobiiCalibrationData(false).OrderByDescending(c => c.Timestamp).Any(c => c.Load(Tracker!)))
            Logger.Instance.Error("Failed to load any tobii calibration data");
        else
            Logger.Instance.Info("Successfully loaded tobii calibration");
    }
}
