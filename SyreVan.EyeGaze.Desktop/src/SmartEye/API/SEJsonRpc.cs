/*
 * Declares the native SEJsonRpc library as static P/Invoke methods, together with the status and
 * result types they return. A session starts with seInitialize, which writes a native handle
 * through its ref parameter. Every later call takes that handle by value, and seFree ends the
 * session, so no call may use the handle after it. Most requests take a seFunctionCallback and an
 * opaque userContext pointer, which the managed side never inspects. They return an
 * SEJsonRpcRequestResult whose requestStatus reads OK, FAILED or PENDING. seParseSEErrorId takes
 * such a result by reference and returns an int, and seGetConnectionStatus can be polled at any
 * time between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.SmartEye.API;

/// <summary>
/// The class keeps no managed state; it is only a set of extern declarations, so call order and
/// handle lifetime are the caller's job. Any delegate passed as a callback is turned into a native
/// function pointer that does not keep the delegate alive. The caller must therefore hold a
/// reference to it, for example in a field, for as long as the native side can invoke it. Otherwise
/// the garbage collector may reclaim it, and a later callback will fail. Each string argument is
/// marshalled into a temporary null-terminated ANSI buffer that lasts only for the duration of the
/// call.
/// </summary>
public static class SEJsonRpc
{
    /// <summary>
    /// This is a bare file name, so the runtime finds the library through its normal native search
    /// order the first time any extern here is called. If the library is missing, that first call
    /// throws DllNotFoundException; the class itself still loads. Every import uses Cdecl, which
    /// has to agree with the calling convention of the native exports.
    /// </summary>
    const string DllName = "SEJsonRpc.dll";

    /// <summary>
    /// Provides your application with details about failure/success of the associated request in readable format.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int seParseSEErrorId(ref SEJsonRpcRequestResult result);

    /// <summary>
    /// to initialize the SEJsonRpc module.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="hostname">Address of the host where Eye Tracker is running.</param>
    /// <param name="port">Port of the host where Eye Tracker is running.</param>
    /// <param name="disconnectedCallback">This function will be called in the event of losing the connection with the eye tracking remote server.</param>
    /// <param name="disconnectContext"></param>
    /// <param name="connectCallback">This function will be called after connection.</param>
    /// <param name="connectContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seInitialize(ref IntPtr handle, [MarshalAs(UnmanagedType.LPStr)] string hostname, int port,
        seCallback disconnectedCallback, IntPtr disconnectContext, seCallback connectCallback, IntPtr connectContext);

    /// <summary>
    /// seFree must be called to clean up memory and terminate the program. After seFree() has been called, you will no longer be 
    /// able to call any SmartEye API function from your program and you program will be terminated.
    /// </summary>
    /// <param name="handle"></param>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern void seFree(IntPtr handle);

    /// <summary>
    /// Gets the connection status.
    /// </summary>
    /// <param name="handle"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcConnectionStatus seGetConnectionStatus(IntPtr handle);

    /// <summary>
    /// Retrieves the current real time clock in micro seconds. 
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetRealTimeClock(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the version number of the api.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetRPCVersion(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the current eye tracking state.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetState(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the product name of the connected head.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetProductName(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the camera type of the connected head.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetCameraType(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the firmware version(s) of the connected head.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetFirmwareVersions(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the current illumination mode of Smart Eye system.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    /// <remarks>
    /// FirmwareVersion: SSE-0050: Version: 3.4.0 [Service Pack 11]
    /// </remarks>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetIlluminationMode(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sets the illuminator mode of Smart Eye system to the specified mode.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="mode"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    /// <remarks>
    /// Firmware Requirments SSE-0050: Version: 3.4.0 [Service Pack 11]
    /// </remarks>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetIlluminationMode(IntPtr handle, int mode, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sets the specified log specification of the eye tracking system.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="spec"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetLogSpecification(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string spec, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sets the specified log file of the eye tracking system.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="filename"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetLogFile(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string filename, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Loads the specified profile of the eye tracking system.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="filename"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seLoadProfile(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string filename, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Saves the current settings to the specified profile of the eye tracking system.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="filename"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSaveProfile(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string filename, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Clears all the current settings of the eye tracking system.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seClearProfile(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Starts logging to the log file.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartLogging(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Stop logging to the log file.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStopLogging(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Start eye tracking.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartTracking(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Stop eye tracking.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStopTracking(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sets the recording file used by image recorder.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="filename"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetRecordingFile(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string filename, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Start recording of images and given variables.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartRecording(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Stop recording of images and given variables.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStopRecording(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sets file to be used as image source. Connect to cameras if previously recorded images are used as image source
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="filename"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetImageSourceRecording(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string filename, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Turns on cameras as image source
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetImageSourceCameras(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sends a press of the named key as an ordinary request, with a callback and a context. The
    /// key string is passed as ANSI. SEErrorId has KeyAlreadyPressed and KeyAlreadyReleased codes,
    /// and the matching release is seKeyUp below.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seKeyDown(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string key, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Releases a key by name. To release the same key, pass exactly the string that was given to
    /// seKeyDown.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seKeyUp(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string key, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Starts collecting calibration samples.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="targetId"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    /// <param name="timeout"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartCollectSamplesWCS(IntPtr handle, int targetId, double x, double y, double z, int timeout,
        seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Starts calibration sample collection like seStartCollectSamplesWCS, but it identifies the
    /// target by targetName instead of passing x, y and z. targetId is the same kind of id that
    /// seRetrieveTargetStatistics and seClearTargetSamples take. SEErrorId includes
    /// GazeCalibrationCalibrationPointNotFoundInWorldModel, which links a named point to the world
    /// model set through seSetWorldModel or seLoadWorldModel. The timeout, callback and context are
    /// used as in the other collection calls.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartCollectSamplesByTargetName(IntPtr handle, int targetId,
        [In][MarshalAs(UnmanagedType.LPStr)] string targetName, int timeout, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// This variant takes an object name and also x, y and z. The managed side does not fix how the
    /// coordinates relate to the object; they are passed through as given. targetId, timeout, cb
    /// and userContext have the same meaning as in seStartCollectSamplesWCS.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartCollectSamplesObject(IntPtr handle, int targetId,
        [In][MarshalAs(UnmanagedType.LPStr)] string objectName, double x, double y, double z, int timeout, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Stops collecting calibration samples.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStopCollectSamples(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Calculates gaze calibration using the collected calibration samples.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seCalibrateGaze(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Applies the calculated gaze calibration to the gaze data.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seApplyGazeCalibration(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Clears the current gaze calibration.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seClearGazeCalibration(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Start collecting point by point samples.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStartCollectPointSamplesAutomatic(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Stops collecting point by point samples.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seStopCollectPointSamplesAutomatic(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves statistics for the specified target.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="targetId"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seRetrieveTargetStatistics(IntPtr handle, int targetId, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Retrieves the calibration results.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seRetrieveCalibrationResults(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Clears all collected samples for specified target id.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="targetId"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seClearTargetSamples(IntPtr handle, int targetId, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Clears all collected samples for all target ids.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seClearAllTargetSamples(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Opens a UDP data stream.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="port"></param>
    /// <param name="spec"></param>
    /// <param name="clientAddress"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seOpenDataStreamUDP(IntPtr handle, int port,
        [In][MarshalAs(UnmanagedType.LPStr)] string spec, [In][MarshalAs(UnmanagedType.LPStr)] string clientAddress, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Closes a UDP data stream.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="port"></param>
    /// <param name="clientAddress"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seCloseDataStreamUDP(IntPtr handle, int port,
        [In][MarshalAs(UnmanagedType.LPStr)] string clientAddress, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Opens a TCP data stream.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="port"></param>
    /// <param name="spec"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seOpenDataStreamTCP(IntPtr handle, int port,
        [In][MarshalAs(UnmanagedType.LPStr)] string spec, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Closes a TCP data stream.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="port"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seCloseDataStreamTCP(IntPtr handle, int port, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Registers cb for the notification called notificationName. It uses a separate delegate type,
    /// seNotificationCallback, rather than the seFunctionCallback that requests use. The
    /// subscription outlives this call, so the delegate must stay referenced until
    /// seUnsubscribeToNotification has returned. SEErrorId has
    /// NotificationSubscribeAlreadySubscribing for a name that is already subscribed. The members
    /// of SENotification are spelled in the same camelCase form that a name string takes here.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSubscribeToNotification(IntPtr handle, [In][MarshalAs(UnmanagedType.LPStr)] string notificationName, seNotificationCallback cb, IntPtr userContext);

    /// <summary>
    /// This call has no callback or context, so the returned result is its only report. SEErrorId
    /// has NotificationUnsubscribeNotSubscribing for a name that has no subscription. The delegate
    /// registered for this name can be released only after this call.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seUnsubscribeToNotification(IntPtr handle, [In][MarshalAs(UnmanagedType.LPStr)] string notificationName);

    /// <summary>
    /// Sends a notification made of a name and a parameter string, both marshalled as ANSI. Like
    /// unsubscribing, it takes no callback, so the returned SEJsonRpcRequestResult is the only sign
    /// of success or failure. notificationParams is passed through unchecked on the managed side.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSendNotification(IntPtr handle, [In][MarshalAs(UnmanagedType.LPStr)] string notificationName,
        [In][MarshalAs(UnmanagedType.LPStr)] string notificationParams);

    /// <summary>
    /// Retrieves the current world model.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetWorldModel(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Replaces the current world model.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="worldModel"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetWorldModel(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string worldModel, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Loads the specified world model.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="worldModelFile"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seLoadWorldModel(IntPtr handle,
        [In][MarshalAs(UnmanagedType.LPStr)] string worldModelFile, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Shuts down the eye tracking software.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seShutdown(IntPtr handle, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Returns a camera image from a station or an image source.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="index"></param>
    /// <param name="scale"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seGetCameraImage(IntPtr handle, int index, float scale, seFunctionCallback cb, IntPtr userContext);

    /// <summary>
    /// Sets the reflex reduction mode used by tracking.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="rrMode"></param>
    /// <param name="cb"></param>
    /// <param name="userContext"></param>
    /// <returns></returns>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern SEJsonRpcRequestResult seSetReflexReductionMode(IntPtr handle, SEReflexReductionMode rrMode, seFunctionCallback cb, IntPtr userContext);
}

/// <summary>
/// seGetConnectionStatus returns this enum directly as a 32-bit int, so the explicit values must
/// match the native enumeration exactly.
/// </summary>
public enum SEJsonRpcConnectionStatus
{
    /// <summary>
    /// This value is zero, so a default or uninitialized SEJsonRpcConnectionStatus reads as
    /// CONNECTED. Take the status from seGetConnectionStatus rather than from a field that was
    /// never assigned.
    /// </summary>
    CONNECTED = 0,
    /// <summary>
    /// This value sits between CONNECTED and NOT_CONNECTED. A check that compares only against
    /// CONNECTED treats this state as not connected.
    /// </summary>
    TRY_CONNECT = 1,
    /// <summary>
    /// seInitialize's disconnectedCallback is the push-style counterpart to polling for this value.
    /// </summary>
    NOT_CONNECTED = 2
}

/// <summary>
/// Every request returns this struct by value, and seParseSEErrorId receives it by reference. It
/// has no StructLayout attribute, so it is laid out sequentially, and its field order and sizes
/// must stay exactly as they are to match the native struct. All fields are plain values, so it is
/// blittable and copied bit for bit.
/// </summary>
public struct SEJsonRpcRequestResult
{
    /// <summary>
    /// The native side sets this id for each request. Keep it if a PENDING request needs to be
    /// related to what arrives later.
    /// </summary>
    public int requestId;
    /// <summary>
    /// This field is marshalled as its int underlying type. Check it before relying on requestError
    /// or jsonResponse.
    /// </summary>
    public SEJsonRpcRequestStatus requestStatus;
    /// <summary>
    /// This field is pointer-sized: 4 bytes in a 32-bit process and 8 in a 64-bit one, so the size
    /// of the struct depends on process bitness. It is not an SEErrorId; pass the whole result to
    /// seParseSEErrorId to get an int.
    /// </summary>
    public nint requestError;
    /// <summary>
    /// This is a native-sized integer. Copying the struct copies only this value, never any data it
    /// may address, and the managed side does not own that data.
    /// </summary>
    public nint jsonResponse;
}

/// <summary>
/// The enum is int-backed with explicit values, so it must stay numerically identical to the native
/// status enumeration.
/// </summary>
public enum SEJsonRpcRequestStatus
{
    /// <summary>
    /// This value is zero, so a default-initialized result also reads as OK. Trust it only on a
    /// result that a call actually returned.
    /// </summary>
    OK = 0,
    /// <summary>
    /// seParseSEErrorId on the same result provides the readable detail of the failure.
    /// </summary>
    FAILED = 1,
    /// <summary>
    /// The request has neither succeeded nor failed yet. Its outcome has to come from elsewhere,
    /// such as the request's callback.
    /// </summary>
    PENDING = 2
}
