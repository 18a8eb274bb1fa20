/*
 * Controls an external eye-tracker process and talks to it through a native JSON-RPC client
 * library. Process helpers find, start and kill the tracker by process name and read its
 * executable path from the registry. ConnectRpcService opens the handle in _smartEyeApi, which
 * later requests pass to native code. Each request runs through SeRpcWrapper, which uses _slimLock
 * two ways: as a monitor that lets only one request run at a time, and as a semaphore that
 * SeRpcFunctionWrapperCallback releases after adding a response to _resultBag. Responses are JSON
 * text deserialized with an en-GB culture. Profile changes run inside DisableTrackingWhile, so
 * tracking is stopped and restarted around them.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json;
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;
using static SyreVan.EyeGaze.Desktop.SmartEye.API.SEJsonRpc;

namespace SyreVan.EyeGaze.Desktop.SmartEye;

public static class SEWrapper
{
    public const int DefaultPortUDP = 5001;
    public const int BlinkDetectionPort = 5003;
    /// <summary>
    /// Port of the local RPC server that ConnectRpcService connects to on LocalHost.
    /// </summary>
    private const int RpcServerPort = 8100;
    private const string LocalHost = "127.0.0.1";
    /// <summary>
    /// Process name without extension, as matched by Process.GetProcessesByName when checking,
    /// starting or killing the tracker.
    /// </summary>
    private const string ProcessName = "SmartEyeTracker";
    /// <summary>
    /// Name joined to the caller's folder to form the profile path for both saving and loading, so
    /// a profile saved from a folder loads back from the same folder.
    /// </summary>
    private const string CalibrationProfileName = "SmartEye Calibration";

    /// <summary>
    /// Shape shared by the native request functions: a handle, a completion callback and a user
    /// context, returning the immediate request result. It lets SeRpcFunction wrap any of them,
    /// including lambdas that bind extra arguments.
    /// </summary>
    private delegate SEJsonRpcRequestResult seFunction(IntPtr handle, seFunctionCallback cb, IntPtr userContext);
    private delegate SEJsonRpcRequestResult seNotificationFunction(IntPtr handle, seNotificationCallback cb, IntPtr userContext);
    
    /// <summary>
    /// Lock for seRpcFunction calls
    /// </summary>
    private static readonly SemaphoreSlim _slimLock = new SemaphoreSlim(0);
    
    /// <summary>
    /// Default timeout when awaiting an RPC function to complete
    /// </summary>
    private static readonly TimeSpan _defaultRpcFunctionTimeout = TimeSpan.FromSeconds(1);
    
    /// <summary>
    /// Callback passed to seRpcFunction to receive the result
    /// </summary>
    private static readonly seFunctionCallback _seRpcFunctionCallback = SeRpcFunctionWrapperCallback;
    
    /// <summary>
    /// Handle to the smart eye tracker
    /// </summary>
    private static IntPtr _smartEyeApi = IntPtr.Zero;
    
    /// <summary>
    /// Store for the json response from each seRpcFunction. Keyed by seRpcFunction's requestId
    /// </summary>
    private static readonly ConcurrentBag<JsonRpcRequestResult> _resultBag = new ConcurrentBag<JsonRpcRequestResult>();

    /// <summary>
    /// Toggles requesting the camera image. Used to stop future requests for the image after
    /// detecting a broken SE pipeline
    /// </summary>
    public static bool PreventCameraImageRequests { get; set; }

    /// <summary>
    /// Fixed culture handed to the JSON settings below, so culture-dependent conversions of tracker
    /// data don't follow the machine's regional settings.
    /// </summary>
    public static readonly CultureInfo DataCulture = CultureInfo.GetCultureInfo("en-GB");
    
    /// <summary>
    /// USB captions that count as a tracker camera; IsDeviceDetected matches them exactly and
    /// case-sensitively against each device's Caption.
    /// </summary>
    private static readonly string[] _smartEyeUsbDeviceNames =
    {
        "USB Camera-OV580",
        "AIX850OEM",
        "AIX850",
    };

    public static bool IsServerRunning()
    {
        // True when at least one process of that name exists; it doesn't check whether the RPC
        // server inside it accepts connections.
        return System.Diagnostics.Process.GetProcessesByName(ProcessName).Any();
    }
    
    public static bool IsDeviceDetected()
    {
        return USBDeviceInfo.GetUSBDevices().Any(d => _smartEyeUsbDeviceNames.Contains(d.Caption));
    }

    /// <summary>
    /// Starts the tracker if it isn't running and reports whether a process of that name exists
    /// afterwards. Any exception is written to the console and returns false.
    /// </summary>
    public static bool StartSmartEyeProcess(bool showUI = false)
    {
        try
        {
            var processes = System.Diagnostics.Process.GetProcessesByName(ProcessName);

            // An already running tracker is reused as it is, so showUI has no effect in that case.
            if (processes.Any())
                return true;
            
            if (IsSmartEyeSoftwareInstalled(out string smartEyeExePath))
            {
                // With showUI false the arguments become "-trackerstart  -camtype AI-X_OEM", where
                // the empty UI flag leaves a double space between the options.
                var startInfo = new System.Diagnostics.ProcessStartInfo(
                    smartEyeExePath, 
                    $"-trackerstart {(showUI ? "-trackerui" : string.Empty)} -camtype AI-X_OEM");
                System.Diagnostics.Process.Start(startInfo);
            }

            // Checked right after Process.Start, so a newly created process counts as running even
            // before its server answers. It is false when no executable path was found and nothing
            // was started.
            return IsServerRunning();
        }
        catch (Exception e)
        {
            Console.WriteLine($"Failed to start smart eye tracker - {e}");
            return false;
        }
    }

    /// <summary>
    /// Kills only the first process found by name and waits up to 2 seconds for it to exit. It then
    /// checks again and logs an error if any process of that name remains.
    /// </summary>
    public static void EnsureSmartEyeProcessClosed()
    {
        var foundProcess = System.Diagnostics.Process.GetProcessesByName(ProcessName).FirstOrDefault();

        if (foundProcess != null)
        {
            Logger.Instance.Warn("SEWrapper.EnsureSmartEyeProcessClosed()");
            foundProcess.Kill();
            foundProcess.WaitForExit(2000);
        }
        
        
        if (IsServerRunning())
        {
            Logger.Instance.Error("Unable to close SmartEye server");
        }
    }

    public static bool IsSmartEyeSoftwareInstalled(out string? exePath)
    {
        // Searches the 64-bit registry view of HKLM and then HKCU. The first hive that yields a
        // version, a program directory and an existing executable wins, and exePath is null when
        // the method returns false.
        var registryHives = new[] {Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryHive.CurrentUser};
        
        foreach (var hiveKey in registryHives)
        {
            using var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(
                hiveKey,
                Microsoft.Win32.RegistryView.Registry64);
            
            using var sharedPathRegistryKey = registryKey.OpenSubKey("SOFTWARE\\Smart Eye AB\\Shared");
            string version = sharedPathRegistryKey?.GetValue("SmartEyeTrackerVersion") as string;
            
            // A hive without the shared version value is skipped, because the install key name
            // below embeds that version string.
            if (string.IsNullOrWhiteSpace(version))
                continue;
            
            // The version read above is spliced into the key name, so only the install matching
            // the shared version entry is considered.
            using var softwarePathRegistryKey = registryKey.OpenSubKey($"SOFTWARE\\Smart Eye AB\\Smart Eye Tracker {version}\\DefaultPaths");
            string path = softwarePathRegistryKey?.GetValue("ProgramDirectory") as string;
            
            exePath = path != null ? Path.Combine(path, "SmartEyeTracker.exe") : null;
            
            if (exePath == null)
                continue;
        
            // A registry path that points to a missing file is logged, and the next hive is tried
            // instead of failing outright.
            if (!File.Exists(exePath))
            {
                Logger.Instance.Error($"Failed to find SmartEye exe at path obtained from {hiveKey} registry - \"{exePath}\"");
                continue;
            }
            
            return true;
        }
        
        Logger.Instance.Error("Failed to obtain a valid SmartEye executable path from the registry");
        exePath = null;
        return false;
    }

    /// <summary>
    /// Sends the shutdown request over RPC, then polls every 200 ms for up to 2 seconds until the
    /// process disappears. The handle in _smartEyeApi is left as it was.
    /// </summary>
    public static void ShutdownSmartEyeProcess()
    {
        if (_smartEyeApi == IntPtr.Zero)
        {
            Logger.Instance.Warn("SEWrapper.Shutdown without opening the API");
            return;
        }
        
        seFunction sendShutdown = seShutdown;
        SeRpcFunction(sendShutdown);

        var endTime = DateTime.UtcNow.AddSeconds(2);
        while (IsServerRunning() && DateTime.UtcNow < endTime)
            Thread.Sleep(200);
    }
    
    /// <summary>
    /// Retries seInitialize every 500 ms for up to 10 seconds and frees any handle between
    /// attempts. The first attempt also frees a handle left from an earlier connection.
    /// </summary>
    public static bool ConnectRpcService()
    {
        var timeOut = DateTime.UtcNow.AddSeconds(10);
        bool success = false;
        DisconnectRpcService();

        while (!(success = SeRpcFunction(
                   seFunc: (IntPtr handle, seFunctionCallback callback, IntPtr userContext) =>
                   {
                       // The handle passed in by SeRpcFunction is ignored. seInitialize writes the
                       // new handle straight into _smartEyeApi by reference and registers no
                       // callbacks, so success rests on the status it returns immediately and on
                       // any JSON error.
                       return seInitialize(ref _smartEyeApi, LocalHost, RpcServerPort, null, IntPtr.Zero, null, IntPtr.Zero);
                   })) 
               && DateTime.UtcNow < timeOut)
        {
            DisconnectRpcService();
            Thread.Sleep(500);
        }
        
        return success;
    }

    public static void DisconnectRpcService()
    {
        // Repeated calls do nothing once the handle is zero, since the field is reset after
        // seFree.
        if (_smartEyeApi == IntPtr.Zero)
            return;
        
        seFree(_smartEyeApi);
        _smartEyeApi = IntPtr.Zero;
    }
    
    /// <summary>
    /// Enable data streams and start camera
    /// </summary>
    public static bool StartTracking()
    {
        // State_not_stopped is ignored, so starting an already running tracker counts as success.
        // The 5 second timeout replaces the 1 second default for each callback wait.
        return SeRpcFunction(seFunc: seStartTracking, timeoutOverride: TimeSpan.FromSeconds(5), errorCodesToIgnore: (long)JsonRpcErrorCode.State_not_stopped);
    }
    
    /// <summary>
    /// Disable data streams and close camera
    /// </summary>
    public static bool StopTracking()
    {
        // State_stopped is ignored in the same way, so stopping an already stopped tracker
        // succeeds.
        return SeRpcFunction(seFunc: seStopTracking, timeoutOverride: TimeSpan.FromSeconds(5), errorCodesToIgnore: (long)JsonRpcErrorCode.State_stopped);
    }

    public static TrackerState GetState()
    {
        var result = SeRpcFunction<TrackerStateResult>(seFunc: seGetState);
        
        // A failed or empty response is reported as Idling, so callers can't tell a real idle
        // state from a lost request.
        return result?.State ?? TrackerState.Idling;
    }

    /// <summary>
    /// Add a new UDP stream, using the supplied port, providing packets the during active tracking.
    /// </summary>
    public static bool OpenUDPStream(string streamSpec, int port)
    {
        // Any existing stream on the port is closed first so the new spec replaces it; the result
        // of the close is ignored.
        CloseUDPStream(port);
        
        return SeRpcFunction(seFunc: (handle, callback, context) =>
            seOpenDataStreamUDP(handle, port, streamSpec, LocalHost, callback, context));
    }
    
    public static bool CloseUDPStream(int port)
    {
        return SeRpcFunction(seFunc: (handle, callback, context) =>
            seCloseDataStreamUDP(handle, port, LocalHost, callback, context));
    }

    public static SEWorldModel GetWorldModel()
    {
        // Returns null when the request fails or carries no result.
        return SeRpcFunction<SEWorldModel>(seFunc: seGetWorldModel);
    }

    public static bool SetWorldModel(SEWorldModel worldModel)
    {
        // worldModel.Value is the payload sent, and the caller tag includes the model's string
        // form so logs show what was sent.
        return SeRpcFunction(seFunc: (handle, callback, context) =>
            seSetWorldModel(handle, worldModel.Value, callback, context), caller: $"SetWorldModel({worldModel})");
    }

    public static CalibrationResults GetCalibrationResults()
    {
         return SeRpcFunction<CalibrationResults>(seFunc: seRetrieveCalibrationResults);
    }

    /// <summary>
    /// Clear all data from all targets.<br/>
    /// Assumes that world calibration is ongoing
    /// </summary>
    public static bool ClearAllCalibrationTargetSamples()
    {
        return SeRpcFunction(seFunc: seClearAllTargetSamples);
    }

    /// <summary>
    /// Stop collecting calibration samples
    /// </summary>
    public static bool StopCollectingCalibrationData()
    {
        return SeRpcFunction(seFunc: seStopCollectSamples);
    }

    /// <summary>
    /// Calibrate gaze converter. Generate a gaze profile.<br/>
    /// This may take up to 6 seconds
    /// </summary>
    public static bool CalculateCalibration()
    {
        // Each callback wait may take up to 30 seconds instead of the default 1 second.
        return SeRpcFunction(seFunc: seCalibrateGaze, timeoutOverride: TimeSpan.FromSeconds(30));
    }

    /// <summary>
    /// Returns true once the apply request succeeds, even if the CalibrationApplied notification
    /// doesn't arrive within 2 seconds; that case is only logged as a warning.
    /// </summary>
    public static bool ApplyCalibration()
    {
        // The local semaphore starts at zero, so Wait blocks until the notification handler
        // releases it.
        SemaphoreSlim semaphore = new SemaphoreSlim(0);

        EventHandler calibrationAppliedCallback = (_, _) =>
        {
            Logger.Instance.Trace($"Received CalibrationApplied event");
            semaphore.Release();
        };

        try
        {
            // If this isn't set up before calling seApplyGazeCalibration then the event won't be caught
            SENotifications.CalibrationApplied += calibrationAppliedCallback;

            if (!SeRpcFunction(seFunc: seApplyGazeCalibration))
                return false;
                
            if (!semaphore.Wait(2000))
                Logger.Instance.Warn("Waiting for calibraton applied event timed out after 2 seconds");

            return true;
        }
        catch (Exception e)
        {
            Logger.Instance.Error($"SEWrapper.ApplyCalibration failed with - {e}");
            return false;
        }
        finally
        {
            SENotifications.CalibrationApplied -= calibrationAppliedCallback;
            semaphore.Dispose();
        }
    }

    /// <summary>
    /// Clear the collected samples for the specified target
    /// </summary>
    public static bool ClearCalibrationTargetSample(int targetId)
    {
       return SeRpcFunction(seFunc: 
           (handle, callback, context) => seClearTargetSamples(handle, targetId, callback, context));
    }

    /// <summary>
    /// Collect calibration samples for the target at the given position.<br/>
    /// Assumes that world calibration is ongoing.
    /// </summary>
    public static bool StartCollectingCalibrationData(int targetId, SEPoint3D pos, TimeSpan timeout)
    {
        // The timeout is truncated to whole milliseconds for the native call, e.g. 1.5 s becomes
        // 1500 and 0.0004 s becomes 0.
        return SeRpcFunction(seFunc: 
               (handle, callback, context) =>
                   seStartCollectSamplesWCS(handle, targetId, pos.x, pos.y, pos.z, (int) timeout.TotalMilliseconds, callback, context),
            caller: $"StartCollectingCalibrationData({targetId}, {pos}, {(int) timeout.TotalMilliseconds})");
    }

    /// <summary>
    /// Get some stats from the calibration.
    /// </summary>
    /// <returns>null if the source data looks bad</returns>
    public static CalibrationTargetStatistic GetCalibrationTargetStatistic(int targetId)
    {
        // Documentation claims stdDev can be returned as -1.0 and accuracy as 180
        CalibrationTargetStatistic stat = SeRpcFunction<CalibrationTargetStatistic>(seFunc:
            (handle, callback, context) => seRetrieveTargetStatistics(handle, targetId, callback, context)
        );
        
        // Rejects the statistic when every accuracy value is zero, when every stdDev value is
        // zero, or when either array is empty. A mix such as accuracy [0, 0.8] passes.
        if (stat == null || !stat.accuracy.Any(x => x != 0.0) || !stat.stdDev.Any(x => x != 0.0))
            return null;

        return stat;
    }

    public static bool ClearProfile()
    {
        return DisableTrackingWhile(ClearProfileInternal);
    }

    public static bool SaveProfile(string folder)
    {
        // The profile is saved to folder plus CalibrationProfileName, which is the same path
        // LoadProfileInternal builds from a folder.
        string calibrationProfilePath = Path.Combine(folder, CalibrationProfileName);
        Logger.Instance.Info($"Saving SmartEye calibration - {calibrationProfilePath}");
        
        return DisableTrackingWhile(() => SaveProfileInternal(calibrationProfilePath));
    }
    
    public static bool LoadProfile(string folder)
    {
        return DisableTrackingWhile(() => LoadProfileInternal(folder));
    }

    public static bool SetReflexMode(bool enabled)
    {
        return DisableTrackingWhile(() => SetReflexModeInternal(enabled));
    }
    
    /// <summary>
    /// Stops tracking, runs func and restarts tracking while holding _slimLock the whole time.
    /// Monitor locks are re-entrant, so the RPC calls made inside still enter on the same thread,
    /// while requests from other threads wait.
    /// </summary>
    public static bool DisableTrackingWhile(Func<bool> func, [CallerMemberName]string caller = null)
    {
        lock (_slimLock)
        {
            if (!StopTracking())
            {
                // After a failed stop, a start is still attempted and func is never run.
                StartTracking();
                return Logger.Instance.ReturnError($"Failed to stop tracking before attempting to {caller}");
            }
            
            bool success;
            // A failing func is only logged here; tracking is still restarted before the result is
            // returned.
            if (!(success = func.Invoke()))
            {
                Logger.Instance.Error($"Failed to {caller}");
            }
            
            // A failed restart returns false even if func succeeded.
            if (!StartTracking())
            {
                return Logger.Instance.ReturnError($"Failed to re-start tracking when attempting to {caller}");
            }

            return success;
        }
    }

    /// <summary>
    /// The Internal variants issue the RPC directly without stopping tracking; the public wrappers
    /// route them through DisableTrackingWhile.
    /// </summary>
    public static bool ClearProfileInternal()
    {
        return SeRpcFunction(seFunc: seClearProfile);
    }

    public static bool SaveProfileInternal(string profilePath)
    {
        return SeRpcFunction(seFunc: 
            (handle, callback, context) => seSaveProfile(handle, profilePath, callback, context));
    }

    public static bool LoadProfileInternal(string profileFolder)
    {
        string profilePath = Path.Combine(profileFolder, CalibrationProfileName);
        
        // Clears the current profile first; if that fails, loading is not attempted and false is
        // returned.
        if (!SeRpcFunction(seFunc: seClearProfile, caller: "LoadProfileInternal.seClearProfile"))
            return false;

        return SeRpcFunction(seFunc: 
            (handle, callback, context) => seLoadProfile(handle, profilePath, callback, context),
            caller: "LoadProfileInternal.seLoadProfile");
    }

    /// <summary>
    /// enabled maps to REFL_FULL and disabled to NO_FULL, and the caller tag records the chosen
    /// mode.
    /// </summary>
    public static bool SetReflexModeInternal(bool enabled)
    {
        // This mode reduces the CPU load when requiring less accurate eye data.
        var mode = enabled ? SEReflexReductionMode.REFL_FULL : SEReflexReductionMode.NO_FULL;
        
        return SeRpcFunction(seFunc: (handle, callback, context) =>
            seSetReflexReductionMode(handle, mode, callback, context), caller: $"SetReflexMode({mode})");
    }
    

    public static CameraImage GetCameraImage(float scale = 0.01f)
    {
        // Returns null without any RPC while PreventCameraImageRequests is set.
        if (PreventCameraImageRequests)
            return null;
        
        // The caller tag contains GetCameraImage, which keeps these frequent calls out of the
        // trace log in SeRpcWrapper.
        return SeRpcFunction<CameraImage>(seFunc: 
            (handle, callback, context) => seGetCameraImage(handle, 0, scale, callback, context),
            caller: $"GetCameraImage(0, {scale})");
    }

    public static bool SupportsSettingIlluminationMode([CallerMemberName] string caller = null)
    {
        // Calls the native getter directly so it can pass its own caller and ignore
        // Bad_unsupported_operation. It returns true only when the call succeeds and yields a
        // non-null mode.
        return SeRpcWrapper<SmartEyeIlluminationMode>(seNativeFunction: () =>
        {
            return seGetIlluminationMode(_smartEyeApi, _seRpcFunctionCallback, IntPtr.Zero);
        }, caller: caller, errorCodesToIgnore: (long)JsonRpcErrorCode.Bad_unsupported_operation
            // If something goes wrong it will create a error that we won't fix that will show up in the logs post-session and confuse people
        ) is { Success: true, Result: not null };
    }

    public static IlluminationMode? GetIlluminationMode()
    {
        // null when the request fails or returns no result.
        return SeRpcFunction<SmartEyeIlluminationMode>(seFunc: seGetIlluminationMode)?.IlluminationMode;
    }
    
    /// <summary>
    /// Follows the same pattern as ApplyCalibration: it subscribes to IlluminationModeSet before
    /// the request and waits up to 1 second. It still returns true after a successful request even
    /// if the event is late.
    /// </summary>
    public static bool SetIlluminationMode(IlluminationMode mode)
    {
        SemaphoreSlim semaphore = new SemaphoreSlim(0);

        EventHandler illuminationModeSetCallback = (_, _) =>
        {
            Logger.Instance.Trace($"Received illuminationModeSet event");
            semaphore.Release();
        };

        try
        {
            SENotifications.IlluminationModeSet += illuminationModeSetCallback;

            if (!SeRpcFunction(seFunc: (handle, callback, context) => seSetIlluminationMode(handle, (int)mode, callback, context)))
                return false;
                
            if (!semaphore.Wait(1000))
                Logger.Instance.Warn("Waiting for illuminationModeSet event took longer than 1 second");

            return true;
        }
        catch (Exception e)
        {
            Logger.Instance.Error($"SEWrapper.SetIlluminationMode failed with - {e}");
            return false;
        }
        finally
        {
            SENotifications.IlluminationModeSet -= illuminationModeSetCallback;
            semaphore.Dispose();
        }
    }
    
    internal static bool SeRpcSubscribeNotification(SENotification notification, seNotificationCallback callback, [CallerMemberName] string caller = null)
    {
        // The callback goes straight to native code, so it has to stay referenced on the managed
        // side for as long as the subscription exists. The enum's ToString supplies the
        // notification name, and only Success is returned.
        return SeRpcWrapper<object>(seNativeFunction: () => 
            seSubscribeToNotification(_smartEyeApi, notification.ToString(), callback, IntPtr.Zero), caller: caller).Success;
    }
    
    internal static bool SeRpcUnsubscribeNotification(SENotification notification, [CallerMemberName] string caller = null)
    {
        return SeRpcWrapper<object>(seNativeFunction: () => 
            seUnsubscribeToNotification(_smartEyeApi, notification.ToString()), caller: caller).Success;
    }

    /// <summary>
    /// Overload for calls where the result is a json response in the form "result:{...}"
    /// </summary> 
    private static T SeRpcFunction<T>(seFunction seFunc, [CallerMemberName] string caller = null) where T : class
    {
        // No timeout override or ignored error codes apply here. Result is null whenever the
        // request fails or the response has no result member.
        return SeRpcWrapper<T>(seNativeFunction: () => seFunc.Invoke(_smartEyeApi, _seRpcFunctionCallback, IntPtr.Zero), caller: caller).Result;
    }
    
    /// <summary>
    /// Overload for calls that only return success or not
    /// </summary>
    private static bool SeRpcFunction(seFunction seFunc, TimeSpan? timeoutOverride = null, [CallerMemberName] string caller = null,
        params long[] errorCodesToIgnore)
    {
        // Only Success of the wrapper result is returned. Ignored error codes reach it through the
        // status check rather than the early FAILED return.
        return SeRpcWrapper<object>(seNativeFunction: () => 
                seFunc.Invoke(_smartEyeApi, _seRpcFunctionCallback, IntPtr.Zero), 
            timeoutOverride, caller, errorCodesToIgnore).Success;
    }

    /// <summary>
    /// Wraps a native call function that is only ever executed once within the critical section defined by _slimLock. <br/>
    /// It handles waiting until the response is received in the following form - "result:{...}}" Or parsing any errors seen in the form "seError:{...}"
    /// </summary>
    private static SeRpcFunctionResult<T> SeRpcWrapper<T>(Func<SEJsonRpcRequestResult> seNativeFunction, TimeSpan? timeoutOverride = null, [CallerMemberName] string caller = null, params long[] errorCodesToIgnore) where T : class
    {
        // The same object is the monitor that keeps one request in flight and, through Wait and
        // Release, the signal from the native callback thread.
        lock (_slimLock)
        {
            
            // Start time used for the elapsed milliseconds in the timeout and trace messages.
            var requestTime = DateTime.UtcNow;
            // Make sure we are dealing with request data that has each string marshaled into a managed string
            JsonRpcRequestResult result = seNativeFunction.Invoke().WithMarshaledStrings();
            
            // The native call returns at once. A PENDING status means the full result will arrive
            // through SeRpcFunctionWrapperCallback, which adds it to _resultBag and releases the
            // semaphore.
            while (result.RequestStatus == SEJsonRpcRequestStatus.PENDING)
            {
                // The timeout applies to each wait rather than to the whole request. A wait passes
                // only after a callback release.
                if (!_slimLock.Wait(timeoutOverride ?? _defaultRpcFunctionTimeout))
                {
                    // The callback is called through the native code and thus would have been unlocked even if the result wasn't set yet
                    Logger.Instance.Error($"SEWrapper.{caller}[{result.RequestId}] was PENDING and timed out after {(DateTime.UtcNow - requestTime).TotalMilliseconds}ms while waiting for callback");
                    return new SeRpcFunctionResult<T>(default(T), SEJsonRpcRequestStatus.FAILED);
                }

                // Drains the whole bag and keeps the entry whose RequestId matches; entries for
                // other ids are removed and discarded. If nothing matches, the result stays
                // PENDING and the loop waits for the next release.
                while (_resultBag.TryTake(out var possibleResult))
                {
                    if (possibleResult.RequestId == result.RequestId)
                        result = possibleResult;
                }
            }
            
            // https://smarteye.se/research-instruments/se-sdk/se-sdk-documentation/#2.Data%20Schema/Output%20Data.html
            // OUTPUT:{"frame":1,"time":261134.939,"modelStatus":2,"gazeDirectionLeft":[-0.556291,0.00799369,0.653498]}
            // RESPONSE with error :{"id":1020,"requestId":1,"error":{"code":256,"message":"INFO -256: State stopped"}}
            // RESPONSE without error :{"id":1020,"requestId":1,"result":{"state":"stopped"}}

            RpcResponseJson<T>? jsonResult = null;
            try
            {
                // A null or empty response gives a null jsonResult, which later yields a null
                // Result together with the native status.
                jsonResult = string.IsNullOrEmpty(result.JsonResponse) ? 
                    null : JsonConvert.DeserializeObject<RpcResponseJson<T>>(result.JsonResponse, _jsonSerializerSettings);

                // Camera-image calls are left out of the trace log by matching the caller text.
                if (!caller.Contains(nameof(GetCameraImage)))
                {
                    Logger.Instance.Trace($"SEWrapper.{caller}[{result.RequestId}] returned {result.RequestStatus} after {(DateTime.UtcNow - requestTime).TotalMilliseconds}ms - \"{result.JsonResponse}\"");
                }

                // An error whose code is in errorCodesToIgnore skips this failure return. For
                // example, StopTracking on a stopped tracker goes on to the status check and
                // returns the native status.
                if (jsonResult?.Error != null && !errorCodesToIgnore.Any(code => code == jsonResult.Error.Code))
                {
                    Logger.Instance.Trace($"SEWrapper.{caller} Error:{jsonResult.Error}");
                    return new SeRpcFunctionResult<T>(default(T), SEJsonRpcRequestStatus.FAILED);
                }
                else if (result.RequestStatus != SEJsonRpcRequestStatus.OK
                         || !string.IsNullOrEmpty(result.RequestError))
                {
                    // A non-OK status or a request error text is only logged here; the result
                    // below still carries that status to the caller.
                    Logger.Instance.Error($"SEWrapper.{caller}[{result.RequestId}] RequestStatus:{result.RequestStatus} RequestError:{result.RequestError ?? "none"}");
                }

                // Result is null when there was no JSON or no result member, as with an ignored
                // error.
                return new SeRpcFunctionResult<T>(jsonResult?.Result, result.RequestStatus);
            }
            catch (Exception e)
            {
                // Deserialization failures become FAILED, so callers see them like any other
                // failed request.
                Logger.Instance.Error($"SEWrapper.{caller}[{result.RequestId}] failed to deserialize json \"{result.JsonResponse}\" - {e}");
                return new SeRpcFunctionResult<T>(default, SEJsonRpcRequestStatus.FAILED);
            }
        }
    }
    
    /// <summary>
    /// Runs on whichever thread the native library calls back on, using the delegate held in the
    /// static _seRpcFunctionCallback field. The structure and its strings are copied into managed
    /// objects here. The result is added to the bag before Release, so the waiting thread finds it
    /// when it wakes.
    /// </summary>
    private static void SeRpcFunctionWrapperCallback(int id, IntPtr ptr, IntPtr context)
    {
        var result = ((SEJsonRpcRequestResult) Marshal.PtrToStructure(ptr, typeof(SEJsonRpcRequestResult))).WithMarshaledStrings();
        
        _resultBag.Add(result);
        _slimLock.Release();
    }

    /// <summary>
    /// Settings shared by SeRpcWrapper and TryDeserializeJson; only the culture differs from the
    /// defaults.
    /// </summary>
    private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
    {
        Culture = DataCulture
    };

  
    /// <summary>
    /// Deserializes to T object, if possible
    /// </summary>
    /// <param name="jsonResponseText"></param>
    /// <typeparam name="T">Result type</typeparam>
    /// <returns>Deserialized object, if success</returns>
    private static T TryDeserializeJson<T>(string jsonResponseText) where T : class
    {
        // Returns null for null or empty text and for any exception, logging the text that failed.
        try
        {
            return string.IsNullOrEmpty(jsonResponseText) ? null : JsonConvert.DeserializeObject<T>(jsonResponseText, _jsonSerializerSettings);
        }
        catch
        {
            Logger.Instance.Error("Error deserializing json \"" + jsonResponseText + "\"");
            return null;
        }
    }

    /// <summary>
    /// Converts the native struct into a managed result. Null pointers become null strings, and
    /// other pointers are read as ANSI text up to the first null byte.
    /// </summary>
    public static JsonRpcRequestResult WithMarshaledStrings(this SEJsonRpcRequestResult result)
    {
        return new JsonRpcRequestResult
        {
            RequestId = result.requestId,
            RequestStatus = result.requestStatus,
            JsonResponse = result.jsonResponse != IntPtr.Zero ? Marshal.PtrToStringAnsi(result.jsonResponse) : null,
            RequestError = result.requestError != IntPtr.Zero ? Marshal.PtrToStringAnsi(result.requestError) : null
        };
    }
}
