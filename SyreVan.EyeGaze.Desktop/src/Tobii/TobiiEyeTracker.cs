/*
 * Wraps one native Stream Engine device context. The constructor picks the monitor stream and
 * reads the device info, and every other member validates the context pointer before its interop
 * calls. Failures are logged through WithLogging, which yields a success flag, or
 * WithFilteredLogging, which passes the error code back so TobiiDevice can act on it. The custom
 * events keep managed handlers in private delegates and manage the single native subscription for
 * each stream, and disposing destroys the context once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;

namespace SyreVan.EyeGaze.Desktop.Tobii;

internal class TobiiEyeTracker : DisposableBase
{
    /// <summary>
    /// The order is the priority: the constructor takes the first stream the device supports, so
    /// the user position guide wins when both are available.
    /// </summary>
    private static readonly global::Tobii.StreamEngine.tobii_stream_t[] _prioritisedMonitorStreams = {
        global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_USER_POSITION_GUIDE,
        global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_EYE_POSITION_NORMALIZED
    };

    /// <summary>
    /// Filled once through the constructor's out parameter; Info returns the struct by value, so
    /// callers get a copy.
    /// </summary>
    private readonly global::Tobii.StreamEngine.tobii_device_info_t _info;
    internal global::Tobii.StreamEngine.tobii_device_info_t Info => _info;
    /// <summary>
    /// Zeroed by OnDispose, so a second dispose skips the destroy call.
    /// </summary>
    internal System.IntPtr Context { get; private set; }
    internal global::Tobii.StreamEngine.tobii_stream_t MonitorStream { get; }

    internal TobiiEyeTracker(System.IntPtr context)
    {
        Context = context;
        // Context must already be set because SupportsStream uses it. FirstOrDefault yields the
        // enum's default when no listed stream is supported, which is replaced below, so
        // MonitorStream ends up as one of the two listed streams.
        MonitorStream = _prioritisedMonitorStreams.FirstOrDefault(s => SupportsStream(s));
        if (MonitorStream == default(global::Tobii.StreamEngine.tobii_stream_t))
        {
            Logger.Instance.Warn("Tobii stream engine reports no known supported monitor streams, falling back to TOBII_STREAM_USER_POSITION_GUIDE");
            MonitorStream = global::Tobii.StreamEngine.tobii_stream_t.TOBII_STREAM_USER_POSITION_GUIDE;
        }
        // A failed read is only logged, and construction still completes.
        global::Tobii.StreamEngine.Interop.tobii_get_device_info(Context, out _info).WithLogging("Failed to get device tobii info - {0}");
    }

    #region Stream Support
    internal bool SupportsStream(global::Tobii.StreamEngine.tobii_stream_t streamType)
    {
        Context.ValidatePointers();
        // True only when the query itself succeeds and the device reports support, so a failed
        // query counts as unsupported.
        return global::Tobii.StreamEngine.Interop.tobii_stream_supported(Context, streamType, out var supported).WithLogging("Failed to get supported stream {0}") && supported;
    }

    internal global::Tobii.StreamEngine.tobii_error_t WaitForCallbacks(System.IntPtr? engine = null)
    {
        Context.ValidatePointers();
        // The wait covers only this tracker's context. Timeouts are left out of the log but are
        // still returned to the caller.
        return global::Tobii.StreamEngine.Interop.tobii_wait_for_callbacks([Context]).WithFilteredLogging("Wait for callbacks returned error code {0}", global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_TIMED_OUT);
    }

    internal global::Tobii.StreamEngine.tobii_error_t ProcessCallbacks()
    {
        Context.ValidatePointers();
        // The error code is returned so TobiiDevice can spot TOBII_ERROR_CONNECTION_FAILED and
        // reconnect.
        return global::Tobii.StreamEngine.Interop.tobii_device_process_callbacks(Context).WithFilteredLogging("Error while processing device callbacks - {0}");
    }

    internal global::Tobii.StreamEngine.tobii_error_t ReconnectDevice(System.DateTime timeoutTime)
    {
        Context.ValidatePointers();
        Logger.Instance.Info("Attempting to reconnect to tobii device");
        // Starting at CONNECTION_FAILED lets the loop run, so if the deadline has already passed,
        // no attempt is made and that value is returned. Only CONNECTION_FAILED is retried, with a
        // TimeBetweenReconnectCalls pause that blocks the calling thread. Any other result,
        // success or error, ends the loop at once.
        var result = global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_CONNECTION_FAILED;
        while (result == global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_CONNECTION_FAILED && timeoutTime > System.DateTime.Now)
            if ((result = global::Tobii.StreamEngine.Interop.tobii_device_reconnect(Context)) == global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_CONNECTION_FAILED)
                Task.Delay(TobiiWrapper.TimeBetweenReconnectCalls).Wait();
        if (result == global::Tobii.StreamEngine.tobii_error_t.TOBII_ERROR_NO_ERROR) Logger.Instance.Info("Successfully reconnected to tobii device");
        // The interpolation turns {"{0}"} into a literal {0} placeholder for the error code, which
        // is followed by whether the deadline had passed.
        return result.WithFilteredLogging($"Failed tobii device reconnection - {"{0}"} timed out = {timeoutTime <= System.DateTime.Now}");
    }

    internal global::Tobii.StreamEngine.tobii_display_area_t DisplayArea
    {
        get
        {
            Context.ValidatePointers();
            // A failed read returns DefaultDisplayArea instead of throwing, which TobiiDevice
            // detects with IsDefault.
            return !global::Tobii.StreamEngine.Interop.tobii_get_display_area(Context, out var displayArea).WithLogging("Failed to get tobii device display area - {0}") ? TobiiWrapper.DefaultDisplayArea : displayArea;
        }
        set
        {
            Context.ValidatePointers();
            // A failed write is only logged, so the setter cannot report it to the caller.
            global::Tobii.StreamEngine.Interop.tobii_set_display_area(Context, ref value).WithLogging("Failed to set tobii device display area - {0}");
        }
    }
    #endregion

    #region Calibration
    /// <summary>
    /// Each calibration call returns true on success and false after logging the native error.
    /// </summary>
    internal bool StartCalibration(global::Tobii.StreamEngine.tobii_enabled_eye_t eyeType) { Context.ValidatePointers(); return global::Tobii.StreamEngine.Interop.tobii_calibration_start(Context, eyeType).WithLogging("Failed to start calibration - {0}"); }
    internal bool StopCalibration() { Context.ValidatePointers(); return global::Tobii.StreamEngine.Interop.tobii_calibration_stop(Context).WithLogging("Failed to stop calibration - {0}"); }
    internal bool CollectData(Point point) { Context.ValidatePointers(); return global::Tobii.StreamEngine.Interop.tobii_calibration_collect_data_2d(Context, (float)point.X, (float)point.Y).WithLogging("Failed to calibrate point - {0}"); }
    /// <summary>
    /// All stops at the first failed discard and leaves later points untouched; an empty list
    /// returns true.
    /// </summary>
    internal bool DiscardPointData(IEnumerable<Point> points) { Context.ValidatePointers(); return points.All(p => global::Tobii.StreamEngine.Interop.tobii_calibration_discard_data_2d(Context, (float)p.X, (float)p.Y).WithLogging("Failed to discard point data - {0}")); }
    internal bool ApplyCalibration(byte[] calibrationData) { Context.ValidatePointers(); return global::Tobii.StreamEngine.Interop.tobii_calibration_apply(Context, calibrationData).WithLogging("Failed to apply calibration - {0}"); }
    internal bool ComputeAndApplyCalibration() { Context.ValidatePointers(); return global::Tobii.StreamEngine.Interop.tobii_calibration_compute_and_apply(Context).WithLogging("Failed to compute and apply calibration - {0}"); }
    /// <summary>
    /// Failure yields an empty array rather than null, so callers can test the result with Any.
    /// </summary>
    internal byte[] GetCalibrationData() { Context.ValidatePointers(); return global::Tobii.StreamEngine.Interop.tobii_calibration_retrieve(Context, out var data).WithLogging("Failed to retrieve calibration data - {0}") ? data : []; }
    #endregion

    #region Events
    /// <summary>
    /// Holds the combined managed handlers that are handed to the native subscription, which also
    /// keeps that delegate referenced while it is subscribed.
    /// </summary>
    private event global::Tobii.StreamEngine.tobii_gaze_point_callback_t? _gazePointReceived;
    internal event global::Tobii.StreamEngine.tobii_gaze_point_callback_t GazePointReceived
    {
        add
        {
            Context.ValidatePointers();
            // The native subscription takes one callback, so any existing one is dropped and the
            // combined delegate of all handlers is subscribed in its place.
            if (_gazePointReceived != null) global::Tobii.StreamEngine.Interop.tobii_gaze_point_unsubscribe(Context);
            _gazePointReceived += value;
            global::Tobii.StreamEngine.Interop.tobii_gaze_point_subscribe(Context, _gazePointReceived, System.IntPtr.Zero);
        }
        remove
        {
            Context.ValidatePointers();
            _gazePointReceived -= value;
            // The native subscription is released only when the last handler is removed.
            if (_gazePointReceived == null) global::Tobii.StreamEngine.Interop.tobii_gaze_point_unsubscribe(Context);
        }
    }

    /// <summary>
    /// Same subscription scheme as GazePointReceived, for normalised eye positions.
    /// </summary>
    private event global::Tobii.StreamEngine.tobii_eye_position_normalized_callback_t? _eyePositionReceived;
    internal event global::Tobii.StreamEngine.tobii_eye_position_normalized_callback_t EyePositionReceived
    {
        add
        {
            Context.ValidatePointers();
            if (_eyePositionReceived != null) global::Tobii.StreamEngine.Interop.tobii_eye_position_normalized_unsubscribe(Context);
            _eyePositionReceived += value;
            global::Tobii.StreamEngine.Interop.tobii_eye_position_normalized_subscribe(Context, _eyePositionReceived, System.IntPtr.Zero);
        }
        remove
        {
            Context.ValidatePointers();
            _eyePositionReceived -= value;
            if (_eyePositionReceived == null) global::Tobii.StreamEngine.Interop.tobii_eye_position_normalized_unsubscribe(Context);
        }
    }

    /// <summary>
    /// Same subscription scheme as GazePointReceived, for the user position guide.
    /// </summary>
    private event global::Tobii.StreamEngine.tobii_user_position_guide_callback_t? _userPositionGuide;
    internal event global::Tobii.StreamEngine.tobii_user_position_guide_callback_t UserPositionGuide
    {
        add
        {
            Context.ValidatePointers();
            if (_userPositionGuide != null) global::Tobii.StreamEngine.Interop.tobii_user_position_guide_unsubscribe(Context);
            _userPositionGuide += value;
            global::Tobii.StreamEngine.Interop.tobii_user_position_guide_subscribe(Context, _userPositionGuide, System.IntPtr.Zero);
        }
        remove
        {
            Context.ValidatePointers();
            _userPositionGuide -= value;
            if (_userPositionGuide == null) global::Tobii.StreamEngine.Interop.tobii_user_position_guide_unsubscribe(Context);
        }
    }
    #endregion

    protected override void OnDispose()
    {
        // The native device is destroyed once, and zeroing Context makes any later dispose skip
        // it.
        if (Context != System.IntPtr.Zero)
        {
            global::Tobii.StreamEngine.Interop.tobii_device_destroy(Context).WithLogging("Failed to destory tobii device - {0}");
            Context = System.IntPtr.Zero;
        }
    }
}
