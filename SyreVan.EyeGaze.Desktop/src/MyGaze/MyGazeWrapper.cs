/*
 * Wraps the myGaze native library behind one static class, so the rest of the desktop core can
 * connect to the tracker, calibrate, validate and read gaze data without touching P/Invoke. Each
 * extern declaration binds one exported function, and an internal method of the same name casts
 * its integer result to MyGazeReturnCode. Most of those methods then pass the code through
 * WithErrorLogging, which logs any non-success code with the calling method's name. Sample and
 * tracking-monitor frames arrive through two native callbacks, which are exposed as events. A
 * callback is registered with the library only while its event has at least one subscriber.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace SyreVan.EyeGaze.Desktop.MyGaze;

/// <summary>
/// C# wrapper for myGazeAPI.dll.
/// </summary>
internal static class MyGazeWrapper
{
    /// <summary>
    /// Every DllImport below names this library, and P/Invoke resolves it the first time one of the
    /// imported functions is actually called, not when the class loads.
    /// </summary>
    internal const string dllName = "myGazeAPI.dll";

    /// <summary>
    /// Holds the delegate that is marshaled to a native function pointer for sample callbacks.
    /// Because it is a static readonly field, it stays reachable for the whole run, so the garbage
    /// collector cannot reclaim it while the library may still call through that pointer. It is
    /// created once, so every registration passes the same instance.
    /// </summary>
    private static readonly SampleCallback _sampleCallback;
    /// <summary>
    /// Kept alive for the tracking-monitor callback for the same reason as _sampleCallback, and
    /// likewise assigned only once, in the static constructor.
    /// </summary>
    private static readonly TrackingMonitorCallback _trackingMonitorCallback;

    /// <summary>
    /// Created in the static constructor, so it already exists before any wrapper method or event
    /// in this class runs.
    /// </summary>
    internal static MyGazeDllHelper DllHelper;

    /// <summary>
    /// Signature through which the library delivers each sample; the struct is passed by value, so
    /// every invocation receives its own managed copy of it.
    /// </summary>
    private delegate void SampleCallback(SampleStruct imageData);

    /// <summary>
    /// Signature for tracking-monitor frames; the ImageStruct carries the image dimensions, size
    /// and a pointer to the pixel buffer.
    /// </summary>
    private delegate void TrackingMonitorCallback(ImageStruct imageData);

    //
    // myGazeAPI.dll External Methods
    //

    [DllImport(dllName, EntryPoint = "iV_AbortCalibration")]
    private static extern int Unmanaged_AbortCalibration();

    [DllImport(dllName, EntryPoint = "iV_AbortCalibrationPoint")]
    private static extern int Unmanaged_AbortCalibrationPoint();

    [DllImport(dllName, EntryPoint = "iV_AcceptCalibrationPoint")]
    private static extern int Unmanaged_AcceptCalibrationPoint();

    [DllImport(dllName, EntryPoint = "iV_Calibrate")]
    private static extern int Unmanaged_Calibrate();

    [DllImport(dllName, EntryPoint = "iV_ChangeCalibrationPoint")]
    private static extern int Unmanaged_ChangeCalibrationPoint(int number, int x, int y);

    [DllImport(dllName, EntryPoint = "iV_Connect")]
    private static extern int Unmanaged_Connect();

    [DllImport(dllName, EntryPoint = "iV_ContinueEyetracking")]
    private static extern int Unmanaged_ContinueEyetracking();

    [DllImport(dllName, EntryPoint = "iV_DeleteREDGeometry")]
    private static extern int Unmanaged_DeleteREDGeometry(StringBuilder name);

    [DllImport(dllName, EntryPoint = "iV_DisableProcessorHighPerformanceMode")]
    private static extern int Unmanaged_DisableProcessorHighPerformanceMode();

    [DllImport(dllName, EntryPoint = "iV_DisableLowPowerPickUpMode")]
    private static extern int Unmanaged_DisableLowPowerPickUpMode();

    [DllImport(dllName, EntryPoint = "iV_Disconnect")]
    private static extern int Unmanaged_Disconnect();

    [DllImport(dllName, EntryPoint = "iV_EnableLowPowerPickUpMode")]
    private static extern int Unmanaged_EnableLowPowerPickUpMode();

    [DllImport(dllName, EntryPoint = "iV_EnableProcessorHighPerformanceMode")]
    private static extern int Unmanaged_EnableProcessorHighPerformanceMode();

    [DllImport(dllName, EntryPoint = "iV_GetAccuracy")]
    private static extern int Unmanaged_GetAccuracy(ref AccuracyStruct accuracy);

    [DllImport(dllName, EntryPoint = "iV_GetAccuracyImage")]
    private static extern int Unmanaged_GetAccuracyImage(ref ImageStruct image);

    [DllImport(dllName, EntryPoint = "iV_GetCalibrationParameter")]
    private static extern int Unmanaged_GetCalibrationParameter(
        ref CalibrationStruct calibrationParameter);

    [DllImport(dllName, EntryPoint = "iV_GetCalibrationPoint")]
    private static extern int Unmanaged_GetCalibrationPoint(
        int calibrationPointNumber,
        ref CalibrationPointStruct point);

    [DllImport(dllName, EntryPoint = "iV_GetCalibrationQuality")]
    private static extern int Unmanaged_GetCalibrationQuality(
        int calibrationPointNumber,
        ref CalibrationPointQualityStruct left,
        ref CalibrationPointQualityStruct right);

    [DllImport(dllName, EntryPoint = "iV_GetCalibrationQualityImage")]
    private static extern int Unmanaged_GetCalibrationQualityImage(ref ImageStruct imageData);

    [DllImport(dllName, EntryPoint = "iV_GetCalibrationStatus")]
    private static extern int Unmanaged_GetCalibrationStatus(
        ref CalibrationStatusEnum status);

    [DllImport(dllName, EntryPoint = "iV_GetCurrentCalibrationPoint")]
    private static extern int Unmanaged_GetCurrentCalibrationPoint(
        ref CalibrationPointStruct point);

    [DllImport(dllName, EntryPoint = "iV_GetCurrentREDGeometry")]
    private static extern int Unmanaged_GetCurrentREDGeometry(ref GeometryStruct geometry);

    [DllImport(dllName, EntryPoint = "iV_GetCurrentTimestamp")]
    private static extern int Unmanaged_GetCurrentTimestamp(ref long timestamp);

    [DllImport(dllName, EntryPoint = "iV_GetEvent")]
    private static extern int Unmanaged_GetEvent(ref EventStruct eventData);

    [DllImport(dllName, EntryPoint = "iV_GetEvent32")]
    private static extern int Unmanaged_GetEvent32(ref EventStruct32 eventData);

    [DllImport(dllName, EntryPoint = "iV_GetFeatureKey")]
    private static extern int Unmanaged_GetFeatureKey(ref long featureKey);

    [DllImport(dllName, EntryPoint = "iV_GetGazeChannelQuality")]
    private static extern int Unmanaged_GetGazeChannelQuality(ref GazeChannelQualityStruct qualityData);

    [DllImport(dllName, EntryPoint = "iV_GetGeometryProfiles")]
    private static extern int Unmanaged_GetGeometryProfiles(
        int maxSize,
        ref StringBuilder profileNames);

    [DllImport(dllName, EntryPoint = "iV_GetLicenseDueDate")]
    private static extern int Unmanaged_GetLicenseDueDate(ref DateStruct expiryDate);

    [DllImport(dllName, EntryPoint = "iV_GetREDGeometry")]
    private static extern int Unmanaged_GetREDGeometry(
        StringBuilder profile,
        ref GeometryStruct geometry);

    [DllImport(dllName, EntryPoint = "iV_GetSample")]
    private static extern int Unmanaged_GetSample(ref SampleStruct sample);

    [DllImport(dllName, EntryPoint = "iV_GetSample32")]
    private static extern int Unmanaged_GetSample32(ref SampleStruct32 sample);

    [DllImport(dllName, EntryPoint = "iV_GetSerialNumber")]
    private static extern int Unmanaged_GetSerialNumber(ref StringBuilder serialNumber);

    [DllImport(dllName, EntryPoint = "iV_GetSystemInfo")]
    private static extern int Unmanaged_GetSystemInfo(ref SystemInfoStruct systemInfo);

    [DllImport(dllName, EntryPoint = "iV_GetTrackingMonitor")]
    private static extern int Unmanaged_GetTrackingMonitor(ref ImageStruct image);

    [DllImport(dllName, EntryPoint = "iV_GetTrackingStatus")]
    private static extern int Unmanaged_GetTrackingStatus(ref TrackingStatusStruct trackingStatus);

    [DllImport(dllName, EntryPoint = "iV_HideAccuracyMonitor")]
    private static extern int Unmanaged_HideAccuracyMonitor();

    [DllImport(dllName, EntryPoint = "iV_HideTrackingMonitor")]
    private static extern int Unmanaged_HideTrackingMonitor();

    [DllImport(dllName, EntryPoint = "iV_IsConnected")]
    private static extern int Unmanaged_IsConnected();

    [DllImport(dllName, EntryPoint = "iV_IsTrackingStable")]
    private static extern int Unmanaged_IsTrackingStable();

    /// <summary>
    /// MarshalAs LPStr sends the builder's text as a null-terminated ANSI string; SaveCalibration
    /// and SetLicense are declared the same way.
    /// </summary>
    [DllImport(dllName, EntryPoint = "iV_LoadCalibration")]
    private static extern int Unmanaged_LoadCalibration([MarshalAs(UnmanagedType.LPStr)] StringBuilder name);

    [DllImport(dllName, EntryPoint = "iV_PauseEyetracking")]
    private static extern int Unmanaged_PauseEyetracking();

    [DllImport(dllName, EntryPoint = "iV_Quit")]
    private static extern int Unmanaged_Quit();

    [DllImport(dllName, EntryPoint = "iV_RecalibrateOnePoint")]
    private static extern int Unmanaged_RecalibrateOnePoint(int number);

    [DllImport(dllName, EntryPoint = "iV_ResetCalibrationPoints")]
    private static extern int Unmanaged_ResetCalibrationPoints();

    [DllImport(dllName, EntryPoint = "iV_SaveCalibration")]
    private static extern int Unmanaged_SaveCalibration([MarshalAs(UnmanagedType.LPStr)] StringBuilder name);

    [DllImport(dllName, EntryPoint = "iV_SelectREDGeometry")]
    private static extern int Unmanaged_SelectREDGeometry(StringBuilder profileName);

    /// <summary>
    /// The callback setters state StdCall explicitly, and the runtime converts the given delegate
    /// into a native function pointer for the duration of the registration call.
    /// </summary>
    [DllImport(dllName, EntryPoint = "iV_SetCalibrationCallback", CallingConvention = CallingConvention.StdCall)]
    private static extern int Unmanaged_SetCalibrationCallback(
        MulticastDelegate calibrationPointCallbackFunction);

    [DllImport(dllName, EntryPoint = "iV_SetConnectionTimeout")]
    private static extern int Unmanaged_SetConnectionTimeout(int time);

    /// <summary>
    /// Declared void, so the library reports no status for this registration; the same holds for
    /// the sample and tracking-monitor callback setters.
    /// </summary>
    [DllImport(dllName, EntryPoint = "iV_SetEventCallback", CallingConvention = CallingConvention.StdCall)]
    private static extern void Unmanaged_SetEventCallback(MulticastDelegate eventCallbackFunction);

    [DllImport(dllName, EntryPoint = "iV_SetEventDetectionParameter")]
    private static extern int Unmanaged_SetEventDetectionParameter(
        int minDuration,
        int maxDispersion);

    [DllImport(dllName, EntryPoint = "iV_SetLicense")]
    private static extern int Unmanaged_SetLicense([MarshalAs(UnmanagedType.LPStr)] StringBuilder licenseKey);

    [DllImport(dllName, EntryPoint = "iV_SetREDGeometry")]
    private static extern int Unmanaged_SetREDGeometry(ref GeometryStruct geometry);

    [DllImport(dllName, EntryPoint = "iV_SetSampleCallback", CallingConvention = CallingConvention.StdCall)]
    private static extern void Unmanaged_SetSampleCallback(MulticastDelegate sampleCallbackFunction);

    [DllImport(dllName, EntryPoint = "iV_SetTrackingMonitorCallback", CallingConvention = CallingConvention.StdCall)]
    private static extern void Unmanaged_SetTrackingMonitorCallback(
        MulticastDelegate trackingMonitorCallbackFunction);

    /// <summary>
    /// SetTrackingParameter always passes 0 for the third argument and casts both enums to int.
    /// </summary>
    [DllImport(dllName, EntryPoint = "iV_SetTrackingParameter")]
    private static extern int Unmanaged_SetTrackingParameter(
        int eye,
        int parameter,
        int reserved);

    [DllImport(dllName, EntryPoint = "iV_SetupCalibration")]
    private static extern int Unmanaged_SetupCalibration(ref CalibrationStruct calibrationParameter);

    [DllImport(dllName, EntryPoint = "iV_ShowAccuracyMonitor")]
    private static extern int Unmanaged_ShowAccuracyMonitor();

    [DllImport(dllName, EntryPoint = "iV_ShowTrackingMonitor")]
    private static extern int Unmanaged_ShowTrackingMonitor();

    [DllImport(dllName, EntryPoint = "iV_Start")]
    private static extern int Unmanaged_Start();

    [DllImport(dllName, EntryPoint = "iV_TriggerLowPowerModeWakeUp")]
    private static extern int Unmanaged_TriggerLowPowerModeWakeUp();

    [DllImport(dllName, EntryPoint = "iV_Validate")]
    private static extern int Unmanaged_Validate();

    [DllImport(dllName, EntryPoint = "iV_GetDeviceName")]
    private static extern int Unmanaged_GetDeviceName();

    [DllImport(dllName, EntryPoint = "iV_SetTrackingMode")]
    private static extern int Unmanaged_SetTrackingMode();

    [DllImport(dllName, EntryPoint = "iV_GetTrackingMode")]
    private static extern int Unmanaged_GetTrackingMode();

    //
    // Simplified internal interface exposing C# data types
    //

    internal static MyGazeReturnCode AbortCalibration()
    {
        // Every wrapper follows this pattern: cast the native int to MyGazeReturnCode, then call
        // WithErrorLogging, which logs non-success codes and returns the code unchanged. The
        // compiler fills in the caller name, so a failure here is logged with AbortCalibration as
        // the function name.
        return ((MyGazeReturnCode)Unmanaged_AbortCalibration()).WithErrorLogging();
    }

    internal static MyGazeReturnCode AbortCalibrationPoint()
    {
        return ((MyGazeReturnCode)Unmanaged_AbortCalibrationPoint()).WithErrorLogging();
    }

    internal static MyGazeReturnCode AcceptCalibrationPoint()
    {
        return ((MyGazeReturnCode)Unmanaged_AcceptCalibrationPoint()).WithErrorLogging();
    }

    internal static MyGazeReturnCode Calibrate()
    {
        return ((MyGazeReturnCode)Unmanaged_Calibrate()).WithErrorLogging();
    }

    internal static MyGazeReturnCode ChangeCalibrationPoint(int number, int x, int y)
    {
        return ((MyGazeReturnCode)Unmanaged_ChangeCalibrationPoint(number, x, y)).WithErrorLogging();
    }

    internal static MyGazeReturnCode Connect()
    {
        return ((MyGazeReturnCode)Unmanaged_Connect()).WithErrorLogging();
    }

    internal static MyGazeReturnCode ContinueEyetracking()
    {
        return ((MyGazeReturnCode)Unmanaged_ContinueEyetracking()).WithErrorLogging();
    }

    internal static MyGazeReturnCode DeleteREDGeometry(StringBuilder name)
    {
        return ((MyGazeReturnCode)Unmanaged_DeleteREDGeometry(name)).WithErrorLogging();
    }

    internal static MyGazeReturnCode DisableProcessorHighPerformanceMode()
    {
        return ((MyGazeReturnCode)Unmanaged_DisableProcessorHighPerformanceMode()).WithErrorLogging();
    }

    internal static MyGazeReturnCode DisableLowPowerPickUpMode()
    {
        return ((MyGazeReturnCode)Unmanaged_DisableLowPowerPickUpMode()).WithErrorLogging();
    }

    internal static MyGazeReturnCode Disconnect()
    {
        return ((MyGazeReturnCode)Unmanaged_Disconnect()).WithErrorLogging();
    }

    internal static MyGazeReturnCode EnableLowPowerPickUpMode()
    {
        return ((MyGazeReturnCode)Unmanaged_EnableLowPowerPickUpMode()).WithErrorLogging();
    }

    internal static MyGazeReturnCode EnableProcessorHighPerformanceMode()
    {
        return ((MyGazeReturnCode)Unmanaged_EnableProcessorHighPerformanceMode()).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetAccuracy(ref AccuracyStruct accuracyData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetAccuracy(ref accuracyData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetAccuracyImage(ref ImageStruct image)
    {
        return ((MyGazeReturnCode)Unmanaged_GetAccuracyImage(ref image)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetCalibrationParameter(
        ref CalibrationStruct calibrationData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetCalibrationParameter(ref calibrationData)).WithErrorLogging();
    }

    internal static CalibrationPointStruct GetCalibrationPoint(int calibrationPointNumber)
    {
        // The native status is logged but not returned, so the caller always gets the struct. It
        // starts from default values and holds whatever the library wrote into it.
        var calibrationPoint = new CalibrationPointStruct();
        ((MyGazeReturnCode)Unmanaged_GetCalibrationPoint(calibrationPointNumber, ref calibrationPoint))
            .WithErrorLogging();
        return calibrationPoint;
    }

    internal static MyGazeReturnCode GetCalibrationQuality(
        int calibrationPointNumber,
        ref CalibrationPointQualityStruct left,
        ref CalibrationPointQualityStruct right)
    {
        // Returns the raw code without calling WithErrorLogging, so failures of this call leave no
        // log entry. GetCurrentCalibrationPoint and GetTrackingStatus behave the same way.
        return (MyGazeReturnCode)Unmanaged_GetCalibrationQuality(calibrationPointNumber, ref left, ref right);
    }

    internal static MyGazeReturnCode GetCalibrationQualityImage(ref ImageStruct imageData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetCalibrationQualityImage(ref imageData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetCalibrationStatus(
        ref CalibrationStatusEnum status)
    {
        return ((MyGazeReturnCode)Unmanaged_GetCalibrationStatus(ref status)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetCurrentCalibrationPoint(
        ref CalibrationPointStruct point)
    {
        return (MyGazeReturnCode)Unmanaged_GetCurrentCalibrationPoint(ref point);
    }

    internal static MyGazeReturnCode GetCurrentREDGeometry(ref GeometryStruct geometry)
    {
        return ((MyGazeReturnCode)Unmanaged_GetCurrentREDGeometry(ref geometry)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetCurrentTimestamp(ref long timestamp)
    {
        return ((MyGazeReturnCode)Unmanaged_GetCurrentTimestamp(ref timestamp)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetEvent(ref EventStruct eventData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetEvent(ref eventData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetEvent32(ref EventStruct32 eventData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetEvent32(ref eventData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetFeatureKey(ref long featureKey)
    {
        return ((MyGazeReturnCode)Unmanaged_GetFeatureKey(ref featureKey)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetGazeChannelQuality(
        ref GazeChannelQualityStruct qualityData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetGazeChannelQuality(ref qualityData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetGeometryProfiles(int maxSize, ref StringBuilder profiles)
    {
        return ((MyGazeReturnCode)Unmanaged_GetGeometryProfiles(maxSize, ref profiles)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetLicenseDueDate(ref DateStruct expiryDate)
    {
        return ((MyGazeReturnCode)Unmanaged_GetLicenseDueDate(ref expiryDate)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetREDGeometry(StringBuilder profileName, ref GeometryStruct geometry)
    {
        return ((MyGazeReturnCode)Unmanaged_GetREDGeometry(profileName, ref geometry)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetSample(ref SampleStruct sampleData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetSample(ref sampleData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetSample32(ref SampleStruct32 sampleData)
    {
        return ((MyGazeReturnCode)Unmanaged_GetSample32(ref sampleData)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetSerialNumber(ref StringBuilder serialNumber)
    {
        return ((MyGazeReturnCode)Unmanaged_GetSerialNumber(ref serialNumber)).WithErrorLogging();
    }

    internal static bool GetSystemInfo(out SystemInfoStruct systemInfo)
    {
        // The out struct is initialised before the native call, so a caller receives a defined
        // struct even when the call fails.
        systemInfo = new SystemInfoStruct();
        // Turns the status into a bool that is true only for RET_SUCCESS. Any other code is logged
        // first and then yields false.
        return ((MyGazeReturnCode)Unmanaged_GetSystemInfo(ref systemInfo)).WithErrorLogging() == MyGazeReturnCode.RET_SUCCESS;
    }

    internal static MyGazeReturnCode GetTrackingMonitor(ref ImageStruct image)
    {
        return ((MyGazeReturnCode)Unmanaged_GetTrackingMonitor(ref image)).WithErrorLogging();
    }

    internal static MyGazeReturnCode GetTrackingStatus(
        ref TrackingStatusStruct trackingStatus)
    {
        return (MyGazeReturnCode)Unmanaged_GetTrackingStatus(ref trackingStatus);
    }

    internal static MyGazeReturnCode HideAccuracyMonitor()
    {
        return ((MyGazeReturnCode)Unmanaged_HideAccuracyMonitor()).WithErrorLogging();
    }

    internal static MyGazeReturnCode HideTrackingMonitor()
    {
        return ((MyGazeReturnCode)Unmanaged_HideTrackingMonitor()).WithErrorLogging();
    }

    internal static MyGazeReturnCode IsConnected()
    {
        return ((MyGazeReturnCode)Unmanaged_IsConnected()).WithErrorLogging();
    }

    internal static MyGazeReturnCode IsTrackingStable()
    {
        return ((MyGazeReturnCode)Unmanaged_IsTrackingStable()).WithErrorLogging();
    }

    internal static MyGazeReturnCode LoadCalibration(string name)
    {
        // A new StringBuilder is built from the name on each call, giving the LPStr marshaler the
        // text to send. SaveCalibration, SelectREDGeometry and SetLicense wrap their strings in
        // the same way.
        return ((MyGazeReturnCode)Unmanaged_LoadCalibration(new StringBuilder(name))).WithErrorLogging();
    }

    internal static MyGazeReturnCode PauseEyetracking()
    {
        return ((MyGazeReturnCode)Unmanaged_PauseEyetracking()).WithErrorLogging();
    }

    internal static MyGazeReturnCode Quit()
    {
        return ((MyGazeReturnCode)Unmanaged_Quit()).WithErrorLogging();
    }

    internal static MyGazeReturnCode RecalibrateOnePoint(int number)
    {
        return ((MyGazeReturnCode)Unmanaged_RecalibrateOnePoint(number)).WithErrorLogging();
    }

    internal static MyGazeReturnCode ResetCalibrationPoints()
    {
        return ((MyGazeReturnCode)Unmanaged_ResetCalibrationPoints()).WithErrorLogging();
    }

    internal static MyGazeReturnCode SaveCalibration(string name)
    {
        return ((MyGazeReturnCode)Unmanaged_SaveCalibration(new StringBuilder(name))).WithErrorLogging();
    }

    internal static MyGazeReturnCode SelectREDGeometry(string profileName)
    {
        return ((MyGazeReturnCode)Unmanaged_SelectREDGeometry(new StringBuilder(profileName))).WithErrorLogging();
    }

    /// <summary>
    /// The returned code is logged if it is not a success, but it is then discarded, so the caller
    /// cannot branch on it. SetConnectionTimeout behaves the same way.
    /// </summary>
    internal static void SetCalibrationCallback(
        MulticastDelegate calibrationPointCallbackFunction)
    {
        ((MyGazeReturnCode)Unmanaged_SetCalibrationCallback(calibrationPointCallbackFunction)).WithErrorLogging();
    }

    internal static void SetConnectionTimeout(int time)
    {
        ((MyGazeReturnCode)Unmanaged_SetConnectionTimeout(time)).WithErrorLogging();
    }

    internal static MyGazeReturnCode SetEventCallback(MulticastDelegate pEventCallbackFunction)
    {
        // The native setter returns nothing, so there is no status to check or log.
        Unmanaged_SetEventCallback(pEventCallbackFunction);
        // Reports success unconditionally, because no native status exists for this call.
        return MyGazeReturnCode.RET_SUCCESS;
    }

    internal static MyGazeReturnCode SetEventDetectionParameter(
        int minDuration,
        int maxDispersion)
    {
        return ((MyGazeReturnCode)Unmanaged_SetEventDetectionParameter(minDuration, maxDispersion)).WithErrorLogging();
    }

    internal static MyGazeReturnCode SetLicense(string key)
    {
        return ((MyGazeReturnCode)Unmanaged_SetLicense(new StringBuilder(key))).WithErrorLogging();
    }

    internal static MyGazeReturnCode SetREDGeometry(ref GeometryStruct geometry)
    {
        return ((MyGazeReturnCode)Unmanaged_SetREDGeometry(ref geometry)).WithErrorLogging();
    }

    /// <summary>
    /// Only the SampleFrameReceived accessors call this, passing either the cached _sampleCallback
    /// or null.
    /// </summary>
    private static void SetSampleCallback(MulticastDelegate sampleCallbackFunction)
    {
        Unmanaged_SetSampleCallback(sampleCallbackFunction);
    }

    private static void SampleCallbackFunction(SampleStruct sample)
    {
        // Raised with a null sender because the class is static. If no handler is attached, the
        // null-conditional call skips the raise and the sample is dropped.
        _sampleFrameReceived?.Invoke(null, sample);
    }

    /// <summary>
    /// Backing delegate for SampleFrameReceived; it is null exactly when nobody is subscribed, and
    /// the accessors use that to decide when to register or unregister the native callback.
    /// </summary>
    private static event EventHandler<SampleStruct> _sampleFrameReceived;

    internal static event EventHandler<SampleStruct> SampleFrameReceived
    {
        add
        {
            // Only the first subscriber triggers native registration. For example, adding handler
            // A finds the event null and registers the callback, then adding B skips registration.
            // Removing A leaves B, so the callback stays, and removing B empties the event and
            // hands null to the native setter.
            if (_sampleFrameReceived == null)
            {
                SetSampleCallback(_sampleCallback);
            }

            // Registration happens before the handler is added. A sample that arrives in between
            // finds the event still null and is skipped by the null-conditional invoke.
            _sampleFrameReceived += value;
        }

        remove
        {
            _sampleFrameReceived -= value;

            // The check runs after the removal, so the native callback is cleared only once the
            // last handler has gone. Removing a handler that was never added changes nothing, and
            // if the event is already empty it sends null again.
            if (_sampleFrameReceived == null)
            {
                SetSampleCallback(null);
            }
        }
    }

    private static void SetTrackingMonitorCallback(
        MulticastDelegate trackingMonitorCallbackFunction)
    {
        Unmanaged_SetTrackingMonitorCallback(trackingMonitorCallbackFunction);
    }

    private static void TrackingMonitorCallbackFunction(ImageStruct image)
    {
        // Only the buffer pointer and the three integers are forwarded; this code copies no pixel
        // data. The height is passed first, matching the constructor's parameter order.
        _monitorFrameRefresh?.Invoke(
            null,
            new MonitorImageEventArgs(
                image.imageHeight,
                image.imageWidth,
                image.imageSize,
                image.imageBuffer));
    }

    private static event EventHandler<MonitorImageEventArgs> _monitorFrameRefresh;

    internal static event EventHandler<MonitorImageEventArgs> MonitorFrameRefresh
    {
        add
        {
            // Registers the native tracking-monitor callback only when the first handler
            // subscribes, using the same first-in/last-out scheme as SampleFrameReceived.
            if (_monitorFrameRefresh == null) 
            {
                SetTrackingMonitorCallback(_trackingMonitorCallback);
            }
            _monitorFrameRefresh += value;
        }

        remove
        {
            _monitorFrameRefresh -= value;
            // Clears the native callback once the last handler is removed, which mirrors the add
            // accessor.
            if (_monitorFrameRefresh == null)
            {
                SetTrackingMonitorCallback(null);
            }
        }
    }

    internal static MyGazeReturnCode SetTrackingParameter(TrackingEye eye, TrackingOption parameter)
    {
        // The enums are sent as their integer values, and the third native argument is fixed at 0.
        return ((MyGazeReturnCode)Unmanaged_SetTrackingParameter((int)eye, (int)parameter, 0)).WithErrorLogging();
    }

    internal static MyGazeReturnCode SetupCalibration(ref CalibrationStruct calibrationParameter)
    {
        return ((MyGazeReturnCode)Unmanaged_SetupCalibration(ref calibrationParameter)).WithErrorLogging();
    }

    internal static MyGazeReturnCode ShowAccuracyMonitor()
    {
        return ((MyGazeReturnCode)Unmanaged_ShowAccuracyMonitor()).WithErrorLogging();
    }

    internal static MyGazeReturnCode ShowTrackingMonitor()
    {
        return ((MyGazeReturnCode)Unmanaged_ShowTrackingMonitor()).WithErrorLogging();
    }

    internal static MyGazeReturnCode Start()
    {
        return ((MyGazeReturnCode)Unmanaged_Start()).WithErrorLogging();
    }

    internal static MyGazeReturnCode TriggerLowPowerModeWakeUp()
    {
        return ((MyGazeReturnCode)Unmanaged_TriggerLowPowerModeWakeUp()).WithErrorLogging();
    }

    internal static MyGazeReturnCode Validate()
    {
        return ((MyGazeReturnCode)Unmanaged_Validate()).WithErrorLogging();
    }

    internal static string GetName(MyGazeReturnCode code)
    {
        // Enum.GetName returns null for a value that has no named constant, such as a code the
        // enum does not define.
        return Enum.GetName(typeof(MyGazeReturnCode), code);
    }

    static MyGazeWrapper()
    {
        // Both callback delegates are created here, before anything can subscribe. This ensures
        // that the event accessors never hand the library an unassigned field.
        _sampleCallback = SampleCallbackFunction;
        _trackingMonitorCallback = TrackingMonitorCallbackFunction;
        // Runs after the delegates are assigned, and before any static member of the class is
        // first used.
        DllHelper = MyGazeDllHelper.Create();
    }

    /// <summary>
    /// This extension method is private, so only the wrappers in this class use it. The compiler
    /// fills in caller with the name of the wrapper method that invokes it, which the log then
    /// reports.
    /// </summary>
    private static MyGazeReturnCode WithErrorLogging(this MyGazeReturnCode error, [CallerMemberName] string caller = null)
    {
        // RET_SUCCESS passes silently. Any other code, even one the caller expects, produces an
        // error log line, for example "Mygaze API error <name> from function Connect".
        if (error != MyGazeReturnCode.RET_SUCCESS)
        {
            Logger.Instance.ErrorFormat(
                "Mygaze API error {0} from function {1}",
                Enum.GetName(typeof(MyGazeReturnCode), error),
                caller);
        }

        // Returns the same code it was given, so logging never changes what the caller sees.
        return error;
    }
}

/// <summary>
/// Carries one tracking-monitor frame to MonitorFrameRefresh subscribers as the dimensions, the
/// byte size and the native buffer address taken from the ImageStruct.
/// </summary>
public class MonitorImageEventArgs : EventArgs
{
    /// <summary>
    /// Holds the address exactly as the native callback delivered it; the object keeps only the
    /// pointer and none of the pixel data.
    /// </summary>
    public nint ImageBuffer { get; private set; }

    public int ImageHeight { get; private set; }

    public int ImageWidth { get; private set; }

    public int ImageSize { get; private set; }

    /// <summary>
    /// The parameters run height, width, size, buffer, which differs from the order in which the
    /// properties are declared. Callers must follow the parameter order, as
    /// TrackingMonitorCallbackFunction does.
    /// </summary>
    public MonitorImageEventArgs(int imageHeight, int imageWidth, int imageSize, nint imageBuffer)
        : base()
    {
        this.ImageBuffer = imageBuffer;
        this.ImageHeight = imageHeight;
        this.ImageWidth = imageWidth;
        this.ImageSize = imageSize;
    }
}
