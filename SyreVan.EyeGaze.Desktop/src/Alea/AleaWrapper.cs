/*
 * Wraps one shared Alea.Api EtApi instance for the desktop eye-gaze layer. It starts the tracker
 * server process if needed, opens the API with retries, switches data streaming on or off, runs,
 * loads and saves calibrations, and closes everything down again. Calibration, streaming,
 * open/close and version calls to _api run inside lock(_lock), and API results pass through
 * WithLogging, which logs non-OK results as errors and returns them unchanged. Adding or removing
 * a handler on any of the events re-registers that event's native callback pointer, so native code
 * calls the current managed handlers directly. OpenApi comes before other calls and CloseApi comes
 * last, and CloseApi stops the server only if this class launched it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Alea.Api;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;
using SyreVan.Util;

namespace SyreVan.EyeGaze.Desktop.Alea
{
    public static class AleaWrapper
    {
        /// <summary>
        /// Set while OpenApi runs, so a second OpenApi call made during the retry loop returns at
        /// once instead of starting another loop.
        /// </summary>
        static bool _isOpening = false;
        /// <summary>
        /// One API instance for the whole process, shared by every wrapper method and event
        /// callback registration.
        /// </summary>
        static EtApi _api = new EtApi();
        /// <summary>
        /// Serialises calls on _api across threads. OpenApi takes it once per attempt rather than
        /// across the whole retry loop, so other calls can run between attempts.
        /// </summary>
        static readonly object _lock = new object();

        /// <summary>
        /// Set only when StartIntelligaze launches the server itself. CloseApi reads it so that
        /// this class does not ask a server it did not start to exit.
        /// </summary>
        static bool _startedIntelligazeProcess;

        /// <summary>
        /// Compared exactly with Process.ProcessName, which carries no .exe extension, to tell
        /// whether the server is running.
        /// </summary>
        const string ProcessName = "IntelliGaze";
        /// <summary>
        /// Compared case-sensitively with each USB device's manufacturer string in the fallback
        /// device check.
        /// </summary>
        const string ManufacturerId = "alea technologies";
        const string IntelligazeFilename = "Intelligaze.exe";
        const string CameraDetectionExe = "CamConnectionCheck.exe";

        internal static readonly Version MinEyeStatusSupportVersion = new Version(5, 2);

        #region Api

        #region Calibrate

        /// <summary>
        /// Starts a calibration through StartCalibration with the pattern's integer value, the
        /// converted eye choice, the improve flag and AutoAcceptTargets. Unlike Calibrate, it
        /// passes no speed, colour or animation options.
        /// </summary>
        internal static void CustomCalibrate(IEyeGazeSettings settings, bool improve)
        {
            int calibrationPattern = (int)settings.CalibrationPattern;
            lock (_lock)
            {
                _api.StartCalibration(calibrationPattern, PointLocationEnum.NORMAL_SPHERICAL, true, ConvertEyeEnum(settings.SelectedEyeType), improve, false, settings.AutoAcceptTargets).WithLogging();
            }
        }

        /// <summary>
        /// Runs PerformCalibration with named options. Animations are shown only when
        /// CalibrationSpeed compares below Normal, validation and smart filtering are off, and
        /// AutoAcceptTargets chooses the external result viewer.
        /// </summary>
        internal static void Calibrate(IEyeGazeSettings settings, bool improve)
        {
            lock (_lock)
            {
                _api.PerformCalibration((int)settings.CalibrationPattern, PointLocationEnum.NORMAL_SPHERICAL,
                        showCalibrationResult: true,
                        showAnimations: settings.CalibrationSpeed < EyeGazeCalibrationSpeed.Normal,
                        showValidationScreen: false,
                        eyeToUse: ConvertEyeEnum(settings.SelectedEyeType),
                        improveCalibration: improve,
                        smartFiltering: false,
                        useExternalResultViewer: settings.AutoAcceptTargets,
                        backgroundColor: 0xFFFFFF,
                        forgroundColor: 0x414141,
                        screenPath: string.Empty)
                    .WithLogging();
            }
        }

        /// <summary>
        /// Maps each eye choice to the API member with the same name. Any value not listed,
        /// including an out-of-range cast, falls back to ANY_EYE.
        /// </summary>
        static EyeTypeEnum ConvertEyeEnum(EyeGazeEyeType eyeType)
        {
            switch (eyeType)
            {
                case EyeGazeEyeType.ANY_EYE:
                    return EyeTypeEnum.ANY_EYE;
                case EyeGazeEyeType.LEFT_ONLY:
                    return EyeTypeEnum.LEFT_ONLY;
                case EyeGazeEyeType.RIGHT_ONLY:
                    return EyeTypeEnum.RIGHT_ONLY;
                case EyeGazeEyeType.BOTH_ALWAYS_ONLY:
                    return EyeTypeEnum.BOTH_ALWAYS_ONLY;
                case EyeGazeEyeType.BOTH_ONLY:
                    return EyeTypeEnum.BOTH_ONLY;
                default:
                    return EyeTypeEnum.ANY_EYE;
            }
        }

        internal static void StopCalibration()
        {
            lock (_lock)
            {
                _api.StopCalibration().WithLogging();
            }
        }

        /// <summary>
        /// Does nothing when the profile name is null, empty or whitespace.
        /// </summary>
        public static void LoadCalibration(string calibrationProfileName)
        {
            lock (_lock)
            {
                if (string.IsNullOrWhiteSpace(calibrationProfileName))
                    return;

                var apiError = _api.LoadCalibration(calibrationProfileName);
                // This result is logged only at trace level and returns before WithLogging, so it
                // never reaches the error log.
                if (apiError == ApiError.ADDITIONAL_ATTRIBUTES)
                {
                    Logger.Instance.Trace($"AleaWrapper.LoadCalibration returned {apiError}");
                    return; // This is a known issue where it gets returned if the selected eye type has changed between the saved calibration and now
                }
                // The label replaces the caller name, so the log reads e.g.
                // "AleaWrapper.LoadCalibration(Home) returned OK".
                apiError.WithLogging($"LoadCalibration({calibrationProfileName})");
            }
        }

        public static void SaveCalibration(string calibrationProfileName)
        {
            lock (_lock)
            {
                if (string.IsNullOrWhiteSpace(calibrationProfileName))
                    return;

                _api.SaveCalibration(calibrationProfileName).WithLogging($"SaveCalibration({calibrationProfileName})");
            }
        }

        internal static void ShowStatusWindow(Rect rect)
        {
            lock (_lock)
            {
                // Rect values are truncated toward zero by the casts, so an X of 10.9 is sent as
                // 10.
                _api.ShowStatusWindow((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height).WithLogging($"ShowStatusWindow({rect})");
            }
        }

        internal static void HideStatusWindow()
        {
            lock (_lock)
            {
                _api.HideStatusWindow().WithLogging();
            }
        }

        internal static void SetMinMaxBlinkTime(TimeSpan lowerBound, TimeSpan upperBound)
        {
            // An inverted or equal range is only logged; the values are still sent to the API
            // below.
            if (lowerBound >= upperBound)
                Logger.Instance.Error($"AleaWrapper attempting to set invalid lower/upper bound blink times {lowerBound}, {upperBound}");

            lock (_lock)
            {
                // Milliseconds are truncated to whole numbers, so a 150.7 ms bound is sent as 150.
                _api.SetBlinkParameter((int)lowerBound.TotalMilliseconds, (int)upperBound.TotalMilliseconds).WithLogging();
            }
        }

        internal static void SendCalibrationInfo(bool isMoving, bool isHot, bool acceptPoint)
        {
            lock (_lock)
            {
                // This string becomes the log label, so all three flags appear in the logged line.
                var args = $"SendCalibrationInfo(isMoving:{isMoving}, isHot:{isHot}, acceptPoint:{acceptPoint})";
                _api.CalibrationStatus(isMoving, isHot, acceptPoint).WithLogging(args);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Each private event field holds the combined delegate whose function pointer is handed to
        /// native code. Keeping it in the field keeps that exact delegate referenced while the
        /// pointer is registered.
        /// </summary>
        static event ResultCalibrationDelegate _calibrationResultsReceived;
        /// <summary>
        /// Each add or remove re-registers the native callback at once with the new combined
        /// delegate.
        /// </summary>
        internal static event ResultCalibrationDelegate CalibrationResultsReceived
        {
            add
            {
                _calibrationResultsReceived += value;
                UpdateCalibrationResultsReceivedFunction();
            }
            remove
            {
                _calibrationResultsReceived -= value;
                UpdateCalibrationResultsReceivedFunction();
            }
        }

        private static event CalibrationStatusDelegate _calibrationStatusReceived;
        internal static event CalibrationStatusDelegate CalibrationStatusReceived
        {
            add
            {
                _calibrationStatusReceived += value;
                UpdateCalibrationStatusReceivedFunction();
            }
            remove
            {
                _calibrationStatusReceived -= value;
                UpdateCalibrationStatusReceivedFunction();
            }
        }

        private static event CalibrationDoneDelegate _calibrationResultReceived;
        internal static event CalibrationDoneDelegate CalibrationResultReceived
        {
            add
            {
                _calibrationResultReceived += value;
                UpdateCalibrationFuncion();
            }
            remove
            {
                _calibrationResultReceived -= value;
                UpdateCalibrationFuncion();
            }
        }

        static event FixationDelegate _fixationReceived;
        internal static event FixationDelegate FixationReceived
        {
            add
            {
                _fixationReceived += value;
                UpdateFixationFunction();
            }
            remove
            {
                _fixationReceived -= value;
                UpdateFixationFunction();
            }
        }

        static event RawDataDelegate _rawDataReceived;
        public static event RawDataDelegate RawDataReceived
        {
            add
            {
                _rawDataReceived += value;
                UpdateRawDataFunction();
            }
            remove
            {
                _rawDataReceived -= value;
                UpdateRawDataFunction();
            }
        }

        /// <summary>
        /// True while at least one blink handler is subscribed, which is also exactly when a
        /// non-zero blink callback pointer was last registered.
        /// </summary>
        internal static bool BlinkEventAttached => _blinkReceived != null;
        static event BlinkDelegate _blinkReceived;
        internal static event BlinkDelegate BlinkReceived
        {
            add
            {
                _blinkReceived += value;
                UpdateBlinkFunction();
            }
            remove
            {
                _blinkReceived -= value;
                UpdateBlinkFunction();
            }
        }

        static event EyeStatusDelegate _eyeStatusReceived;
        internal static event EyeStatusDelegate EyeStatusReceived
        {
            add
            {
                _eyeStatusReceived += value;
                UpdateEyeStatus();
            }
            remove
            {
                _eyeStatusReceived -= value;
                UpdateEyeStatus();
            }
        }

        /// <summary>
        /// Passes the delegate's native function pointer as a 64-bit value, or 0 once no handler
        /// remains. The context argument is always IntPtr.Zero, and the callback update methods
        /// below follow the same pattern.
        /// </summary>
        static void UpdateCalibrationResultsReceivedFunction()
        {
            long calibrationResultPointer = _calibrationResultsReceived != null ? Marshal.GetFunctionPointerForDelegate(_calibrationResultsReceived).ToInt64() : 0;
            _api.SetCalibrationResultCB64(calibrationResultPointer, IntPtr.Zero).WithLogging();
        }

        static void UpdateCalibrationStatusReceivedFunction()
        {
            long calibrationStatusPointer = _calibrationStatusReceived != null ? Marshal.GetFunctionPointerForDelegate(_calibrationStatusReceived).ToInt64() : 0;
            _api.SetCalibrationStatusCB64(calibrationStatusPointer, IntPtr.Zero).WithLogging();
        }

        static void UpdateCalibrationFuncion()
        {
            // Sets the callback on the c++ to run our c# function code. This way it will be called on a C++ thread
            long calibrationSavingPointer = _calibrationResultReceived != null ? Marshal.GetFunctionPointerForDelegate(_calibrationResultReceived).ToInt64() : 0;
            _api.SetCalibrationDoneCB64(calibrationSavingPointer, IntPtr.Zero).WithLogging();
        }

        static void UpdateFixationFunction()
        {
            long ptr = _fixationReceived != null ? Marshal.GetFunctionPointerForDelegate(_fixationReceived).ToInt64() : 0;
            _api.SetFixationCB64(ptr, IntPtr.Zero).WithLogging();
        }

        static void UpdateRawDataFunction()
        {
            long ptr = _rawDataReceived != null ? Marshal.GetFunctionPointerForDelegate(_rawDataReceived).ToInt64() : 0;
            _api.SetRawDataCB64(ptr, IntPtr.Zero).WithLogging();
        }

        static void UpdateBlinkFunction()
        {
            long ptr = _blinkReceived != null ? Marshal.GetFunctionPointerForDelegate(_blinkReceived).ToInt64() : 0;
            _api.SetBlinkCB64(ptr, IntPtr.Zero).WithLogging();
        }

        static void UpdateEyeStatus()
        {
            long ptr = _eyeStatusReceived is null ? 0 : Marshal.GetFunctionPointerForDelegate(_eyeStatusReceived).ToInt64();
            _api.SetEyeStatusCB64(ptr, IntPtr.Zero).WithLogging();
        }

        #endregion

        #region Open/Close

        /// <summary>
        /// Asks the API on every read instead of caching, and does not take _lock.
        /// </summary>
        internal static bool IsApiOpen
        {
            get
            {
                _api.IsOpen(out var isOpen).WithLogging();
                return isOpen;
            }
        }

        /// <summary>
        /// Starts the server process if needed, then retries Open every 100 ms for up to 60 seconds
        /// until it returns OK. It then logs a tally of all results and reapplies the stored
        /// streaming setting. If Open still fails after 60 seconds, that shows only in the log
        /// line.
        /// </summary>
        internal static void OpenApi()
        {
            if (_isOpening || IsApiOpen)
                return;

            _isOpening = true;
            StartIntelligaze();

            // Seeded with a non-OK value so the retry loop runs at least once.
            var openResult = ApiError.RESOURCE_UNAVAILABLE;

            var sw = new Stopwatch();
            sw.Start();
            var errors = new List<ApiError>();
            while (openResult != ApiError.OK && sw.ElapsedMilliseconds < 60000)
            {
                lock (_lock)
                {
                    openResult = _api.Open("+TheGrid=!");
                    errors.Add(openResult);
                }
                Thread.Sleep(100); // We need to sleep between attempts or we block at doing alot of work on the insiode
            }
            var sb = new StringBuilder($"{nameof(AleaWrapper)} - OpenApi returned ");
            // Counts the results for each ApiError value in enum declaration order and lists only
            // non-zero counts. For example, four failures of one kind followed by success give "4
            // <name>, 1 OK, " with a trailing comma.
            foreach (ApiError error in Enum.GetValues(typeof(ApiError)))
            {
                var count = errors.Where(e => e == error).Count();
                if (count != 0)                
                    sb.Append($"{count} {Enum.GetName(typeof(ApiError), error)}, ");                
            }
            Logger.Instance.Info(sb.ToString());

            // Runs whether or not Open succeeded, so the stored streaming flag is applied to the
            // new connection.
            UpdateDataStreaming();
            _isOpening = false;
        }

        /// <summary>
        /// Defaults to streaming on. The setter sends only real changes to the API.
        /// </summary>
        static bool _streamingData = true;
        internal static bool IsStreamingData
        {
            get
            {
                return _streamingData;
            }
            set
            {
                if (_streamingData == value)
                    return;

                _streamingData = value;
                UpdateDataStreaming();
            }
        }

        static void UpdateDataStreaming()
        {
            lock (_lock)
            {
                _api.DataStreaming(_streamingData ? (int)StartStopParameterEnum.START : (int)StartStopParameterEnum.STOP).WithLogging($"UpdateDataStreaming({_streamingData})");
            }
        }

        /// <summary>
        /// Reads the first line of a path file under the common application data folder as the
        /// install directory. It returns true only when that line exists and the server executable
        /// is found there. If the path file is missing, directoryPath stays null; if the executable
        /// is missing, it holds the line read.
        /// </summary>
        public static bool IsIntelligazeInstalled([NotNullWhen(returnValue: true)] out string? directoryPath)
        {
            directoryPath = null;
            string intelligazePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"alea_technologies_gmbh\IntelliGaze\IntelliGazePath.txt");
            if (!File.Exists(intelligazePath))
            {
                return false;
            }
            using StreamReader intelligazePathReader = new StreamReader(intelligazePath);
            directoryPath = intelligazePathReader.ReadLine();
            return directoryPath != null && File.Exists(Path.Combine(directoryPath, IntelligazeFilename));
        }

        /// <summary>
        /// Launches the server from its install directory with the "background" argument when no
        /// process named ProcessName is running. It then polls every 100 ms, for up to 20 seconds,
        /// until such a process appears. If the server is already running, the wait ends on the
        /// first check. If it is not installed, the method logs and returns without waiting.
        /// </summary>
        static void StartIntelligaze()
        {


            if (!IsProcessOpen())
            {

                //is it installed
                if (!IsIntelligazeInstalled(out var fileContent))
                {
                    Logger.Instance.Error("Could not find Intelligaze install");
                    return;
                }
                else
                {
                    // Set before the launch so CloseApi treats this server as started by this
                    // class.
                    _startedIntelligazeProcess = true;
                    Logger.Instance.Trace("Starting Alea Intelligaze process");
                    var processInfo = new ProcessStartInfo()
                    {
                        WorkingDirectory = fileContent,
                        FileName = IntelligazeFilename,
                        Arguments = "background",
                        UseShellExecute = true
                    };
                    // Disposing the Process object releases only its handle; the launched server
                    // keeps running.
                    using var process = new Process()
                    {
                        StartInfo = processInfo
                    };
                    process.Start();
                }

            }

            var start = DateTime.Now;
            while (!IsProcessOpen() && (DateTime.Now - start).TotalSeconds < 20)
            {
                Thread.Sleep(100); // Sleeping while waiting as this causes a 200ms hang
            }
        }

        /// <summary>
        /// Scans every running process for one whose name matches ProcessName exactly.
        /// </summary>
        static bool IsProcessOpen()
        {
            var processes = Process.GetProcesses();
            return processes.SingleOrDefault(p => p.ProcessName == ProcessName) != null;
        }

        /// <summary>
        /// Stops streaming and asks the server to exit only when this class started it and
        /// GazeAwareApplication.CanDetectOtherGazeAwareApplications returns false. It then closes
        /// the API and, if exit was requested, waits up to 5 seconds for the process to disappear.
        /// </summary>
        internal static void CloseApi()
        {
            var canCloseIntelligaze = GazeAwareApplication.CanDetectOtherGazeAwareApplications() == false && _startedIntelligazeProcess;
            Logger.Instance.Trace($"Closing down Alea.ETApi, allow closing intelligaze = {canCloseIntelligaze}");
            lock (_lock)
            {
                var info = $"{nameof(CloseApi)}";
                // This stops streaming directly without changing _streamingData, so the next
                // OpenApi restores whatever setting was stored before closing.
                _api.DataStreaming((int)StartStopParameterEnum.STOP).WithLogging(info + ".DataStreaming");
                if (canCloseIntelligaze)
                {
                    _api.ExitServer().WithLogging(info + ".ExitServer");
                }
                _api.Close().WithLogging(info + ".Close");
            }
            if (canCloseIntelligaze)
            {
                var start = DateTime.Now;
                while (IsProcessOpen() && (DateTime.Now - start).TotalSeconds < 5)
                {
                    Thread.Sleep(100); // Sleeping while waiting as this causes a 200ms hang
                }
            }
        }

        #endregion

        #region VersionInfo

        /// <summary>
        /// Polls VersionInfo every 50 ms for up to 5 seconds and returns the first non-null
        /// version, or null if none arrives in that time.
        /// </summary>
        internal static Version? GetVersionWithRetry()
        {
            var timeStarted = DateTime.UtcNow;
            while (DateTime.UtcNow - timeStarted < TimeSpan.FromSeconds(5)) // retry for 5 seconds
            {
                Logger.Instance.Trace("attempting to get versionInfo");
                var version = VersionInfo;
                if (version == null)
                {
                    Thread.Sleep(50);
                    continue;
                }
                return version;
            }
            return null;
        }

        /// <summary>
        /// Cached after the first successful Version call. A failed call leaves it null, so the
        /// next read asks the API again.
        /// </summary>
        static Version? _versionInfo;
        internal static Version? VersionInfo
        {
            get
            {
                if (_versionInfo == null)
                {
                    lock (_lock)
                    {
                        // The four parts map straight onto Version, so a reply of 5, 2, 1, 0 is
                        // stored as 5.2.1.0.
                        var error = _api.Version(out var major, out var minor, out var revision, out var subRevision).WithLogging();
                        if (error == ApiError.OK)
                            _versionInfo = new Version(major, minor, revision, subRevision);
                    }
                }
                return _versionInfo;
            }
        }
        #endregion

        /// <summary>
        /// Prefers to run the camera check executable from the install directory, giving it 5
        /// seconds; any exit code other than -1 counts as detected. If the executable is missing,
        /// or it does not finish in time and is killed, the result depends on whether any USB
        /// device reports ManufacturerId as its manufacturer.
        /// </summary>
        internal static bool IsDeviceDetected(string intelligazeInstallationDirectory)
        {
            string cameraDetectionExePath = Path.Combine(intelligazeInstallationDirectory, CameraDetectionExe);
            if (File.Exists(cameraDetectionExePath))
            {
                var processInfo = new ProcessStartInfo()
                {
                    FileName = cameraDetectionExePath,
                    CreateNoWindow = true,
                };
                using var process = Process.Start(processInfo);
                // A null result from Process.Start also takes the else branch and is logged as a
                // timeout.
                if (process?.WaitForExit(TimeSpan.FromSeconds(5)) == true)
                {
                    return process.ExitCode != -1;
                }
                else
                {
                    Logger.Instance.Error("Alea camera detection exe timed out");
                    process?.Kill();
                }
            }
            return USBDeviceInfo.GetUSBDevices().Any(d => d.Manufacturer == ManufacturerId);
        }

        #endregion

        #region Error handling
        /// <summary>
        /// OK results are logged at trace level and all others at error level, and the same value
        /// is returned so callers such as VersionInfo can still test it. With no label given,
        /// CallerMemberName supplies the calling member, so StopCalibration logs
        /// "AleaWrapper.StopCalibration returned OK".
        /// </summary>
        static ApiError WithLogging(this ApiError error, [CallerMemberName] string? caller = null)
        {
            if (error != ApiError.OK)
                Logger.Instance.Error($"{nameof(AleaWrapper)}.{caller} returned {error}");
            else
                Logger.Instance.Trace($"{nameof(AleaWrapper)}.{caller} returned {error}");

            return error;
        }
        #endregion
    }
}
