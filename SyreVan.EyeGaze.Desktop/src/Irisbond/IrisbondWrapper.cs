/*
 * Wraps two native eye-tracker libraries behind static methods and events, calling each export
 * through a Cdecl delegate obtained from CustomPInvokeManager. TryDetectTrackerType probes the
 * libraries and stores the one that answered in _pInvokeManager, which later wrapper calls, event
 * subscriptions and callback registrations go through, so detection has to run first. Each public
 * wrapper traces its call, looks up the native function and returns a fixed fallback when the
 * lookup yields null. Events are kept as private multicast delegates, and the combined delegate is
 * re-registered with the native side after every add or remove. Hiru connection checks are
 * throttled to one native call per 250 ms and serialized by a lock.
 */
using System;
using System.Runtime.InteropServices;
using SyreVan.EyeGaze.Desktop.Util;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.Irisbond;

// ReSharper disable once InconsistentNaming
// ReSharper disable once IdentifierTypo
internal static class IrisbondWrapper
{
    private const string HiruDllName = "IrisbondHiruAPI.dll";
    private const string DllName = "IrisbondAPI.dll";

    /// <summary>
    /// Both managers are created during static initialization, one per library; _pInvokeManager
    /// later points at one of them.
    /// </summary>
    private static readonly CustomPInvokeManager _irisbondFunctions = new(DllName, false);
    private static readonly CustomPInvokeManager _hiruFunctions = new(HiruDllName, false);
    /// <summary>
    /// Selected library for the wrapper calls below; assigned only in TryDetectTrackerType, which
    /// leaves it unchanged when no tracker is found, so until a detection succeeds it holds its
    /// default null.
    /// </summary>
    private static CustomPInvokeManager _pInvokeManager;
    /// <summary>
    /// True when either library loads; computed once during static initialization, so the value
    /// holds for the life of the process and a library added later is not seen.
    /// </summary>
    internal static bool LibrariesExists { get; } = _irisbondFunctions.EnsureLibraryLoadedOnce() || _hiruFunctions.EnsureLibraryLoadedOnce();


    /*
     * Cannot automatically detect Hiru hardware, because there is no external API for it.
     * Running IrisbondAPI.trackerIsPresent crashes the program.
     * A bug has been filed with Irisbond to not crash if tracker not present.
     */
    public static IrisbondTrackerType TryDetectTrackerType(IrisbondTrackerType trackerTypeToCheck = IrisbondTrackerType.None)
    {
        // Starts as None and is overwritten by each probe that succeeds. The Hiru probe runs
        // second, so with the default argument a connected Hiru tracker wins over a present Duo
        // tracker and _pInvokeManager ends up on the Hiru library.
        var detectedTrackerType = IrisbondTrackerType.None;

        // Passing Hiru skips this probe, passing Duo skips the Hiru probe below, and None runs
        // both.
        if (trackerTypeToCheck != IrisbondTrackerType.Hiru)
        {
            // Asks the Duo library directly instead of _pInvokeManager, because nothing is
            // selected yet; a missing export gives null, which the ?? turns into not present.
            if (_irisbondFunctions.GetNativeFunction<trackerIsPresent>()?.Invoke() ?? false)
            {
                _pInvokeManager = _irisbondFunctions;
                detectedTrackerType = IrisbondTrackerType.Duo;
                Logger.Instance.Info("Detected Irisbond Duo Tracker");
            }
        }

        if (trackerTypeToCheck != IrisbondTrackerType.Duo)
        {
            // Described in funcion
            var connectionState = CheckHiruTrackerConnection();

            if (connectionState == IrisbondAPI.TRACKER_CONNECTION_STATE.TRACKER_CONNECTED)
            {
                Logger.Instance.Info("Detected Irisbond Hiru Tracker");
                detectedTrackerType = IrisbondTrackerType.Hiru;
                _pInvokeManager = _hiruFunctions;
            }
            else
            {
                // Any state other than connected lands here, a plain not-detected result included,
                // and the detected type keeps whatever the Duo probe set.
                Logger.Instance.Error($"Hiru tracker network permissions error - {connectionState}");
            }
        }


        return detectedTrackerType;
    }

    /// <summary>
    /// The private field holds the combined subscriber list and, being static, keeps a managed
    /// reference to the delegate handed to native code, which a marshaled callback needs in order
    /// to stay alive.
    /// </summary>
    private static event IrisbondAPI.DATA_CALLBACK _dataReceived;

    /// <summary>
    /// Each add or remove changes the combined delegate, so the whole list is re-registered;
    /// removing the last handler passes null to the native setter. Registration goes through
    /// _pInvokeManager, so subscribe after detection has selected a library.
    /// </summary>
    internal static event IrisbondAPI.DATA_CALLBACK DataReceived
    {
        add
        {
            _dataReceived += value;
            SetDataCallback(_dataReceived);
        }
        remove
        {
            _dataReceived -= value;
            SetDataCallback(_dataReceived);
        }
    }

    /// <summary>
    /// Same re-registration pattern as DataReceived, for calibration results.
    /// </summary>
    private static event IrisbondAPI.CALIBRATION_RESULTS_CALLBACK _calibrationResultsReceived;

    internal static event IrisbondAPI.CALIBRATION_RESULTS_CALLBACK CalibrationResultsReceived
    {
        add
        {
            _calibrationResultsReceived += value;
            SetCalibrationResultsCallback(_calibrationResultsReceived);
        }
        remove
        {
            _calibrationResultsReceived -= value;
            SetCalibrationResultsCallback(_calibrationResultsReceived);
        }
    }

    /// <summary>
    /// Same pattern, carrying calibration cancellation to all subscribers through one native
    /// registration.
    /// </summary>
    private static event IrisbondAPI.CALIBRATION_CANCELLED_CALLBACK _calibrationCancelled;

    internal static event IrisbondAPI.CALIBRATION_CANCELLED_CALLBACK CalibrationCancelled
    {
        add
        {
            _calibrationCancelled += value;
            SetCalibrationCancelledCallback(_calibrationCancelled);
        }
        remove
        {
            _calibrationCancelled -= value;
            SetCalibrationCancelledCallback(_calibrationCancelled);
        }
    }

    /// <summary>
    /// Same pattern for calibration target changes; the native side only ever receives the current
    /// combined delegate.
    /// </summary>
    private static event IrisbondAPI.CALIBRATION_TARGET_CALLBACK _calibrationTargetChanged;

    internal static event IrisbondAPI.CALIBRATION_TARGET_CALLBACK CalibrationTargetChanged
    {
        add
        {
            _calibrationTargetChanged += value;
            SetCalibrationTargetCallback(_calibrationTargetChanged);
        }
        remove
        {
            _calibrationTargetChanged -= value;
            SetCalibrationTargetCallback(_calibrationTargetChanged);
        }
    }

    /// <summary>
    /// Same pattern for per-point calibration results.
    /// </summary>
    private static event IrisbondAPI.CALIBRATION_RESULTS_POINTS_CALLBACK _calibrationResultPointsReceived;

    internal static event IrisbondAPI.CALIBRATION_RESULTS_POINTS_CALLBACK CalibrationResultPointsReceived
    {
        add
        {
            _calibrationResultPointsReceived += value;
            SetCalibrationResultsPointsCallback(_calibrationResultPointsReceived);
        }
        remove
        {
            _calibrationResultPointsReceived -= value;
            SetCalibrationResultsPointsCallback(_calibrationResultPointsReceived);
        }
    }

    /// <summary>
    /// Same pattern for camera image frames.
    /// </summary>
    private static event IrisbondAPI.IMAGE_CALLBACK _imageFrameReceived;

    internal static event IrisbondAPI.IMAGE_CALLBACK ImageFrameReceived
    {
        add
        {
            _imageFrameReceived += value;
            SetImageCallback(_imageFrameReceived);
        }
        remove
        {
            _imageFrameReceived -= value;
            SetImageCallback(_imageFrameReceived);
        }
    }

    /// <summary>
    ///     Attached when enabling InternalDeviceResource, and EtApi AvailableInteractionMethods
    /// </summary>
    internal static bool BlinkEventAttached => _blinkDetected != null;

    private static event IrisbondAPI.BLINK_CALLBACK _blinkDetected;

    /// <summary>
    /// Unlike the other events, both accessors do nothing when neither library loaded, so such
    /// subscriptions are dropped and BlinkEventAttached stays false.
    /// </summary>
    internal static event IrisbondAPI.BLINK_CALLBACK BlinkDetected
    {
        // ReSharper disable once InconsistentNaming
        add
        {
            if (LibrariesExists)
            {
                _blinkDetected += value;
                SetBlinkCallback(_blinkDetected);
            }
        }
        remove
        {
            if (LibrariesExists)
            {
                _blinkDetected -= value;
                SetBlinkCallback(_blinkDetected);
            }
        }
    }
    
    /// <summary>
    /// Same re-registration pattern as DataReceived, for dwell events.
    /// </summary>
    private static event IrisbondAPI.DWELL_CALLBACK _dwellDetected;

    internal static event IrisbondAPI.DWELL_CALLBACK DwellDetected
    {
        add
        {
            _dwellDetected += value;
            SetDwellCallback(_dwellDetected);
        }
        remove
        {
            _dwellDetected -= value;
            SetDwellCallback(_dwellDetected);
        }
    }


    /// <summary>
    /// Logs the caller's name with its arguments at trace level. Frame 1 of the stack trace is the
    /// wrapper that called this, so SetSmoothValue(5) logs "SetSmoothValue(5)". Callers pass
    /// booleans such as license != null or theCallback != null where only presence should be
    /// recorded, which gives "SetLicense(True)".
    /// </summary>
    private static void TraceLogging(params object[] parameters)
    {
        var methodName = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name;
        var methodCall = $"{methodName}({string.Join(", ", parameters)})";

        Logger.Instance.Trace(methodCall);
    }


    /// <summary>
    /// Signature of the LED-state export used by AreLedLightsOn.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool areLedLightsOn();
    

    
    public static void SetLicense(string license)
    {
        // Only whether a license was supplied is traced, never the string itself.
        TraceLogging(license != null);

        _pInvokeManager.GetNativeFunction<setLicense>()?.Invoke(license);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setLicense(string license);


    public static IrisbondAPI.START_STATUS Start()
    {
        TraceLogging();
        // A missing export is reported as NO_CAMERA, so callers see it the same way as a start
        // failure.
        return _pInvokeManager.GetNativeFunction<start>()?.Invoke() ?? IrisbondAPI.START_STATUS.NO_CAMERA;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IrisbondAPI.START_STATUS start();


    public static void Stop()
    {
        TraceLogging();
        // Also applies ?. to _pInvokeManager, so it does nothing when no library was ever
        // selected.
        _pInvokeManager?.GetNativeFunction<stop>()?.Invoke();
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void stop();


    public static bool SetUserEyeControlMode(IrisbondAPI.CONTROLLING_EYE controlMode)
    {
        TraceLogging(controlMode);
        // Returns false both when the native call reports failure and when the export is missing.
        return _pInvokeManager.GetNativeFunction<setUserEyeControlMode>()?.Invoke(controlMode) ?? false;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool setUserEyeControlMode(IrisbondAPI.CONTROLLING_EYE controlMode);


    public static void StartCalibration(int numCalibPoints)
    {
        TraceLogging(numCalibPoints);
        // The point count goes to the native library as given, with no range check here.
        _pInvokeManager.GetNativeFunction<startCalibration>()?.Invoke(numCalibPoints);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void startCalibration(int numCalibPoints);


    public static void ShowCalibrationGUI(bool show)
    {
        TraceLogging(show);
        _pInvokeManager.GetNativeFunction<showCalibrationGUI>()?.Invoke(show);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void showCalibrationGUI(bool show);


    public static void ShowCalibrationResultsGUI(bool show)
    {
        TraceLogging(show);
        _pInvokeManager.GetNativeFunction<showCalibrationResultsGUI>()?.Invoke(show);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void showCalibrationResultsGUI(bool show);


    public static void SetStepByStepCalibration(bool step)
    {
        TraceLogging(step);
        // The flag is passed through unchanged; ResumeCalibration is the matching call that
        // continues a calibration.
        _pInvokeManager.GetNativeFunction<setStepByStepCalibration>()?.Invoke(step);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setStepByStepCalibration(bool step);


    public static void ResumeCalibration()
    {
        TraceLogging();
        _pInvokeManager.GetNativeFunction<resumeCalibration>()?.Invoke();
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void resumeCalibration();

    

    public static bool TrackerIsPresent()
    {
        TraceLogging();
        // Asks the selected library, unlike the probe in TryDetectTrackerType, which always asks
        // the Duo library.
        return _pInvokeManager.GetNativeFunction<trackerIsPresent>()?.Invoke() ?? false;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool trackerIsPresent();


    /*
     * Calling IrisbondAPI.checkTrackerConnection works fine on Hiru through debugging,
     * but hangs on calling IrisbondAPI.checkTrackerConnection for the first time in deployment.
     *
     * This function exists because there is no way to check the network permissions.
     * Calling this function a second time on a new thread gets the necessary permissions.
     *
     * Log when permissions need to be accepted:
     * 637842197659191308|DEBUG| Thread 11: IrisbondWrapper::TryDetectTrackerType
     * 637842197662048779|DEBUG| Thread 11: IrisbondWrapper::CheckHiruTrackerConnection
     *
     * Log after permissions have been accepted:
     * 637842139785336518|DEBUG| Thread 16: IrisbondWrapper::TryDetectTrackerType
     * 637842139785366648|DEBUG| Thread 16: IrisbondWrapper::CheckHiruTrackerConnection
     * 637842139788169815|DEBUG| Thread 15: IrisbondWrapper::CheckHiruTrackerConnection
     * 
     */
    private static DateTime _checkTrackerLastCalled = DateTime.MinValue;
    /// <summary>
    /// Together with _checkTrackerLastCalled and _lastTrackerState this forms a 250 ms cache of the
    /// last connection state.
    /// </summary>
    private static readonly object _checkTrackerLock = new();
    /// <summary>
    /// Returned for throttled calls; updated only when the native call yields a defined enum value,
    /// so an out-of-range result returns not-detected without replacing it.
    /// </summary>
    private static IrisbondAPI.TRACKER_CONNECTION_STATE _lastTrackerState = IrisbondAPI.TRACKER_CONNECTION_STATE.TRACKER_NOT_DETECTED;
    private static IrisbondAPI.TRACKER_CONNECTION_STATE CheckHiruTrackerConnection()
    {
        // Sometimes, multiple detection criteria will be checked simultaneously.
        // With the lock, we may delay detection by 250ms, but we still need to avoid accidentally
        // calling the API from two detection criteria at the same time.
        // Recursive calls also need to be blocked.
        if (DateTime.UtcNow - _checkTrackerLastCalled <= TimeSpan.FromMilliseconds(250))
            return _lastTrackerState;

        lock (_checkTrackerLock)
        {
            // The time check runs before the lock, so two threads can both pass it and then run
            // this block one after the other. The timestamp is set before the native call so any
            // call within 250 ms, a re-entrant one on the same thread included, gets the cache.
            // Example: native call at 0 ms, a call at 100 ms returns the cached state, a call at
            // 300 ms calls native again. The first call always reaches native because the
            // timestamp starts at DateTime.MinValue.
            _checkTrackerLastCalled = DateTime.UtcNow;

            TraceLogging();
            // Always uses the Hiru library whatever _pInvokeManager holds; a missing export leaves
            // state as a null int?, which falls through to the not-detected return.
            var state = _hiruFunctions.GetNativeFunction<checkTrackerConnection>()?.Invoke();


            // Cast to enum, but validate expected enum value was returned
            if (state.HasValue && Enum.IsDefined(typeof(IrisbondAPI.TRACKER_CONNECTION_STATE), state))
            {
                // Casts from the validated int, so only named enum values are cached or returned.
                _lastTrackerState = (IrisbondAPI.TRACKER_CONNECTION_STATE)state;
                return (IrisbondAPI.TRACKER_CONNECTION_STATE)state;
            }

            // This path leaves the cache as it was, so a throttled call within 250 ms may still
            // return an earlier connected state.
            Logger.Instance.Error("Irisbond CheckTrackerConnection returned value outside of expected range, returning tracker not detected");
            return IrisbondAPI.TRACKER_CONNECTION_STATE.TRACKER_NOT_DETECTED;
        }
    }


    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
#pragma warning disable 612, 618
    private delegate int checkTrackerConnection();
#pragma warning restore 612, 618


    public static bool SwitchOnLedLights()
    {
        TraceLogging();
        // False covers both a native refusal and a missing export.
        return _pInvokeManager.GetNativeFunction<switchOnLedLights>()?.Invoke() ?? false;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool switchOnLedLights();


    public static bool SwitchOffLedLights()
    {
        TraceLogging();
        // False covers both a native refusal and a missing export.
        return _pInvokeManager.GetNativeFunction<switchOffLedLights>()?.Invoke() ?? false;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool switchOffLedLights();


    public static bool AreLedLightsOn()
    {
        TraceLogging();
        // A missing export reads as lights off, since the fallback is false.
        return _pInvokeManager.GetNativeFunction<areLedLightsOn>()?.Invoke() ?? false;
    }

    public static IrisbondAPI.CALIBRATION_STATUS WaitForCalibrationToEnd(int timeoutInMinutes)
    {
        TraceLogging(timeoutInMinutes);
        // The timeout is passed in minutes; a missing export is reported as
        // CALIBRATION_FAILED_NO_CAMERA.
        return _pInvokeManager.GetNativeFunction<waitForCalibrationToEnd>()?.Invoke(timeoutInMinutes) ?? IrisbondAPI.CALIBRATION_STATUS.CALIBRATION_FAILED_NO_CAMERA;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IrisbondAPI.CALIBRATION_STATUS waitForCalibrationToEnd(int timeoutInMinutes);


    public static void SetSmoothValue(int smooth)
    {
        TraceLogging(smooth);
        // The value is passed through unchanged, with no range check here.
        _pInvokeManager.GetNativeFunction<setSmoothValue>()?.Invoke(smooth);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setSmoothValue(int smooth);


    public static void SetTremorFilterValue(int tremorFilter)
    {
        TraceLogging(tremorFilter);
        // The value is passed through unchanged, with no range check here.
        _pInvokeManager.GetNativeFunction<setTremorFilterValue>()?.Invoke(tremorFilter);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setTremorFilterValue(int iTremorFilterValue);


    public static void SetCalibrationParameters(double travelTime, double fixationTime)
    {
        TraceLogging(travelTime, fixationTime);
        // Both times are passed through as doubles in the native call's order: travel first,
        // fixation second.
        _pInvokeManager.GetNativeFunction<setCalibrationParameters>()?.Invoke(travelTime, fixationTime);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationParameters(double travelTime, double fixationTime);


    public static void StartCalibrationRectification()
    {
        TraceLogging();
        _pInvokeManager.GetNativeFunction<startCalibrationRectification>()?.Invoke();
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void startCalibrationRectification();


    public static void StartImproveCalibration()
    {
        TraceLogging();
        _pInvokeManager.GetNativeFunction<startImproveCalibration>()?.Invoke();
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void startImproveCalibration();


    public static void CancelCalibration()
    {
        TraceLogging();
        _pInvokeManager.GetNativeFunction<cancelCalibration>()?.Invoke();
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void cancelCalibration();


    public static void SetBlinkConfiguration(double singleTime, double cancelTime)
    {
        TraceLogging();
        // Always passes false for bothEyesRequired, and the trace lists no arguments, so neither
        // time appears in the log.
        _pInvokeManager.GetNativeFunction<setBlinkConfiguration>()?.Invoke(singleTime, cancelTime, false);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setBlinkConfiguration(double singleTime, double cancelTime, bool bothEyesRequired);


    public static void SetDataCallback(IrisbondAPI.DATA_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // The DataReceived accessors call this with the combined handler list; the trace records
        // only whether a delegate was passed.
        _pInvokeManager.GetNativeFunction<setDataCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setDataCallback(IrisbondAPI.DATA_CALLBACK theCallback);


    public static void SetCalibrationResultsCallback(IrisbondAPI.CALIBRATION_RESULTS_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the CalibrationResultsReceived accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setCalibrationResultsCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationResultsCallback(IrisbondAPI.CALIBRATION_RESULTS_CALLBACK theCallback);


    public static void SetCalibrationResultsPointsCallback(IrisbondAPI.CALIBRATION_RESULTS_POINTS_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the CalibrationResultPointsReceived accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setCalibrationResultsPointsCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationResultsPointsCallback(IrisbondAPI.CALIBRATION_RESULTS_POINTS_CALLBACK theCallback);


    public static void SetCalibrationCancelledCallback(IrisbondAPI.CALIBRATION_CANCELLED_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the CalibrationCancelled accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setCalibrationCancelledCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationCancelledCallback(IrisbondAPI.CALIBRATION_CANCELLED_CALLBACK theCallback);


    public static void SetCalibrationTargetCallback(IrisbondAPI.CALIBRATION_TARGET_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the CalibrationTargetChanged accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setCalibrationTargetCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationTargetCallback(IrisbondAPI.CALIBRATION_TARGET_CALLBACK theCallback);


    public static void SetCalibrationPointErrorCallback(IrisbondAPI.CALIBRATION_POINT_ERROR_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Has no matching event in this class, so callers hand the delegate in directly and must
        // keep their own reference to it while it is registered.
        _pInvokeManager.GetNativeFunction<setCalibrationPointErrorCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationPointErrorCallback(IrisbondAPI.CALIBRATION_POINT_ERROR_CALLBACK theCallback);


    public static void SetImageCallback(IrisbondAPI.IMAGE_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the ImageFrameReceived accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setImageCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setImageCallback(IrisbondAPI.IMAGE_CALLBACK theCallback);


    public static void SetBlinkCallback(IrisbondAPI.BLINK_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the BlinkDetected accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setBlinkCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setBlinkCallback(IrisbondAPI.BLINK_CALLBACK theCallback);
    
    
    public static void SetDwellCallback(IrisbondAPI.DWELL_CALLBACK theCallback)
    {
        TraceLogging(theCallback != null);
        // Called by the DwellDetected accessors with their combined delegate.
        _pInvokeManager.GetNativeFunction<setDwellCallback>()?.Invoke(theCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setDwellCallback(IrisbondAPI.DWELL_CALLBACK theCallback);
    
    /// <summary>
    /// Signatures of further native exports, each marshaled with the Cdecl convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setDwellConfiguration(int areaPixels, double time, bool bothEyesRequired);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setHighPerformanceMode(bool enable);

    /// <summary>
    /// Returns an int status; SetImageStreaming treats 0 as success.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int image_streaming(bool stream);

    /// <summary>
    /// Acts only when detection selected the Hiru library and otherwise returns after tracing. A
    /// missing export and any nonzero status are logged as errors but not reported to the caller.
    /// </summary>
    public static void SetImageStreaming(bool stream)
    {
        TraceLogging(stream);

        //  Adding unsupported break to the SDK pattern
        if (_pInvokeManager != _hiruFunctions)
            return;

        var func = _pInvokeManager?.GetNativeFunction<image_streaming>();
        if (func is null)
        {
            Logger.Instance.Error("Failed to find IrisbondAPI.image_streaming function");
            return;
        }

        var rc = func.Invoke(stream);
        if (rc != 0)
        {
            Logger.Instance.Error($"IrisbondAPI.image_streaming failed with error {rc}");
        }
    }

    /// <summary>
    /// More Cdecl signatures of native exports; the nint results are raw native pointers.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool isApplicationEnded();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void showPositioningWindow();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void hidePositioningWindow();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool loadTargetImage(string pathToImage);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setLocalTargetImage(int index);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setCalibrationColors(uint targetColor, uint backgroundColor);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool loadTargetAnimationSpriteSheet(string pathToAnimation, int frames, float loopTime);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setLocalTargetAnimation();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setTargetSize(int targetSize);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void loadDefaultCalibrationChar();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void loadCalibrationChar(string calibrationChar);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate nint getCalibrationChar();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate nint getDefaultCalibrationChar();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate nint getHardwareNumber();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setTestingRecording(bool record);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void startTesting(int userDistance);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void showCalibrationPointErrorGUI(bool show);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int getCameraFocusDistance();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate nint getCameraKeyword();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate bool isHighPerformanceMode();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void setVideoResolution(IrisbondAPI.VIDEO_RESOLUTION resolution);

    /// <summary>
    /// Goes through the selected library like the other setters; the resolution enum is passed as
    /// given.
    /// </summary>
    public static void SetVideoResolution(IrisbondAPI.VIDEO_RESOLUTION resolution)
    {
        TraceLogging(resolution);
        _pInvokeManager.GetNativeFunction<setVideoResolution>()?.Invoke(resolution);
    }
}
