/*
 * Wraps the QuickLink2 native eye tracker library for the rest of the desktop code. Most methods
 * resolve a native export through the shared _pInvokeManager, skip the call when that lookup
 * returns null, and pass the returned QLError through WithErrorLogging. They then reduce it to a
 * bool, a value read back through a ref or out argument, or a default. Settings and calibration
 * objects live in the native library and are referred to by integer ids: a create or load call
 * yields an id that later add, get, set, import, export and apply calls take. Device presence is
 * checked separately, from USB manufacturer strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using SyreVan.EyeGaze.Desktop.Util;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    // Internal wrapper around the native EyeTech API.
    #nullable enable
    internal static class EyeTechWrapper
    {
        private const string DllName = "QuickLink2.dll";

        /// <summary>
        /// A single manager is shared by all methods, and Enable and Disable flip its IsEnabled
        /// flag. Each wrapper asks it for the delegate on every call.
        /// </summary>
        private static readonly CustomPInvokeManager _pInvokeManager = new(DllName, true);

        const string _manufacture = "EyeTech"; // and not "EyeTech Digital Systems"

        internal static void Enable()
        {
            _pInvokeManager.IsEnabled = true;
        }

        internal static void Disable()
        {
            _pInvokeManager.IsEnabled = false;
        }

        internal static bool IsDeviceDetected()
        {
            // string.Contains is an ordinal, case-sensitive substring test, so any manufacturer
            // text containing EyeTech matches while a lower-case variant does not. A null
            // Manufacturer counts as no match.
            return USBDeviceInfo.GetUSBDevices().Any(d => d.Manufacturer?.Contains(_manufacture) ?? false);
        }

        /// <summary>
        /// This is an extension so that any native result can be chained. CallerMemberName records
        /// the wrapper method that made the call, such as GetVersion, not the native export. The
        /// error is returned unchanged, so callers can still compare it with QL_ERROR_OK.
        /// </summary>
        private static QLError WithErrorLogging(this QLError error, [CallerMemberName] string? caller = null)
        {
            if (error != QLError.QL_ERROR_OK)
            {
                Logger.Instance.ErrorFormat(
                    "EyeTech API error {0} from function {1}",
                    Enum.GetName(typeof(QLError), error),
                    caller
                );
            }
            return error;
        }

        internal static string GetVersion()
        {
            // The capacity, 50, is passed as the length limit. If the export is missing, the empty
            // builder yields an empty string.
            var version_buffer = new StringBuilder(50);
            var func = _pInvokeManager.GetNativeFunction<QLAPI_GetVersion?>();
            if (func != null)
            {
                func(version_buffer.Capacity, version_buffer).WithErrorLogging();
            }
            return version_buffer.ToString();
        }

        internal static IEnumerable<int> GetDeviceIds()
        {
            // count goes in as the buffer size, 100, and the call is expected to write back how
            // many ids it filled. Take(count) then drops the unused slots; for example, 2 devices
            // gives the first 2 entries. A missing export makes func?.Invoke null, which is not
            // QL_ERROR_OK, so that case also returns an empty sequence.
            int count = 100;
            int[] device_ids = new int[count];
            var func = _pInvokeManager.GetNativeFunction<QLDevice_Enumerate?>();
            if (func?.Invoke(ref count, device_ids)
                .WithErrorLogging() is not QLError.QL_ERROR_OK)
            {
                return Enumerable.Empty<int>();
            }
            return device_ids.Take(count);
        }

        internal static QLDeviceInfo GetDeviceInfo(int deviceId)
        {
            // A missing export or a logged error still returns this default-constructed info.
            var info = new QLDeviceInfo();
            var func = _pInvokeManager.GetNativeFunction<QLDevice_GetInfo?>();
            if (func != null)
            {
                func(deviceId, ref info).WithErrorLogging();
            }
            return info;
        }

        internal static QLDeviceStatus GetDeviceStatus(int deviceId)
        {
            // Starts as UNAVAILABLE, which is returned unchanged for a negative id (no native call
            // is made) or a missing export.
            var status = QLDeviceStatus.QL_DEVICE_STATUS_UNAVAILABLE;
            if (deviceId < 0)
            {
                return status;
            }
            var func = _pInvokeManager.GetNativeFunction<QLDevice_GetStatus?>();
            if (func != null)
            {
                func(deviceId, ref status).WithErrorLogging();
            }
            return status;
        }

        internal static bool StartDevice(int deviceId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_Start?>();
            return func != null && func(deviceId).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static QLError StopDevice(int deviceId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_Stop?>();
            // Unlike StartDevice, this returns the QLError itself, using LIBRARY_NOT_LOADED when
            // the export cannot be resolved.
            return func != null ? func(deviceId).WithErrorLogging() : QLError.LIBRARY_NOT_LOADED;
        }

        internal static QLError StopAllDevices()
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_Stop_All?>();
            return func != null ? func().WithErrorLogging() : QLError.LIBRARY_NOT_LOADED;
        }

        internal static QLFrameData GetFrame(int deviceId, int timeout, out QLImageData image)
        {
            // The process bitness picks the frame struct for the matching pointer size, and both
            // delegates bind to the same export, QLDevice_GetFrame. The call's QLError is neither
            // checked nor logged. A missing export leaves the default-constructed struct, whose
            // values are returned as they are.
            if (Environment.Is64BitProcess)
            {
                var frameData64 = new QLFrameData64();
                var func = _pInvokeManager.GetNativeFunction<QLDevice_GetFrame64?>("QLDevice_GetFrame");
                func?.Invoke(deviceId, timeout, ref frameData64);
                image = frameData64.ImageData.Value;
                return frameData64.Value;
            }
            else
            {
                var frameData = new QLFrameData32();
                var func = _pInvokeManager.GetNativeFunction<QLDevice_GetFrame32?>("QLDevice_GetFrame");
                func?.Invoke(deviceId, timeout, ref frameData);
                image = frameData.ImageData.Value;
                return frameData.Value;
            }
        }

        internal static bool CreateSettings(ref int settingsId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLSettings_Create?>();
            // Returns true only when the export exists and returns QL_ERROR_OK. On false,
            // settingsId may still hold whatever the caller passed in, such as -1 in
            // QueryBestDistanceFromDevice.
            return func != null && func(0, ref settingsId).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool AddSetting(int settingsId, string settingName)
        {
            var func = _pInvokeManager.GetNativeFunction<QLSettings_AddSetting?>();
            return func != null &&
                func(settingsId, settingName: new StringBuilder(settingName)).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool LoadSettings(string filePath, out int settingsId)
        {
            // An out parameter must be assigned on every path, and the short-circuit skips the
            // native call when the export is missing, so -1 is set first.
            settingsId = -1;
            var func = _pInvokeManager.GetNativeFunction<QLSettings_Load?>();
            return func != null && func(new StringBuilder(filePath), out settingsId)
                .WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool SaveSettings(string filePath, int settingsId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLSettings_Save?>();
            return func != null && func(new StringBuilder(filePath), settingsId)
                .WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool ImportSettings(int deviceId, int settingsId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_ImportSettings?>();
            if (func == null)
            {
                return false;
            }
            else
            {
                return func(deviceId, settingsId).WithErrorLogging() is QLError.QL_ERROR_OK;
            }
        }
        /// <summary>
        /// This device-level overload binds QLDevice_ImportLastSettings; the parameterless overload
        /// below binds the API-level QLAPI_ImportLastSettings.
        /// </summary>
        internal static bool ImportLastSettings(int deviceId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_ImportLastSettings?>();
            return func != null && func(deviceId).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool ImportLastSettings()
        {
            var func = _pInvokeManager.GetNativeFunction<QLAPI_ImportLastSettings?>();
            return func != null && func().WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool ExportSettings(int deviceId, int settingsId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_ExportSettings?>();
            return func != null && func(deviceId, settingsId).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        /// <summary>
        /// Gets the value from the native dll based on type.
        ///
        /// Returns null if the native dll is not loaded or returns an error.
        ///
        /// Returns the default for the C# type if the value cannot
        /// be parsed. E.g 0 for int or 0.0 for double.
        /// </summary>
        /// <param name="settingsId"> Id of the settings unmaged object </param>
        /// <param name="valueName"> The key of the key value pair value</param>
        /// <param name="type">Type of the key value pair</param>
        internal static object? GetSettingsValue(int settingsId, string valueName, QLSettingType type)
        {
            // The native call is told the buffer holds 200 bytes while 400 are allocated, so the
            // reported limit stays below the real size.
            const int MAX_BUFFER_SIZE = 200;
            const int ALLOC_BUFFER_SIZE = MAX_BUFFER_SIZE * 2;

            // Freed in the finally block, which also runs on the early null return and when the
            // default case throws.
            var pointer = Marshal.AllocCoTaskMem(ALLOC_BUFFER_SIZE);

            static string GetAsString(IntPtr valuePtr)
            {
                return Marshal.PtrToStringAnsi(valuePtr);
            }

            try
            {
                var caller = _pInvokeManager.GetNativeFunction<QLSettings_GetValue?>();
                // The value is always requested as QL_SETTING_TYPE_STRING, whatever type is asked
                // for, and conversion happens below in C#. Despite its name, func holds the
                // resulting error, which is LIBRARY_NOT_LOADED when the export is missing.
                var func = caller is null
                    ? QLError.LIBRARY_NOT_LOADED
                    : (QLError?)caller(
                        settingsId,
                        new StringBuilder(valueName),
                        QLSettingType.QL_SETTING_TYPE_STRING,
                        MAX_BUFFER_SIZE,
                        pointer).WithErrorLogging();

                if (func is not QLError.QL_ERROR_OK)
                    return null;

                switch (type)
                {
                    case QLSettingType.QL_SETTING_TYPE_STRING:
                        return GetAsString(pointer);
                    case QLSettingType.QL_SETTING_TYPE_DOUBLE:
                        // Parsed with the invariant culture and with thousands separators allowed,
                        // so "1,234.5" gives 1234.5 on any locale. int.TryParse and bool.TryParse
                        // below use their defaults, and bool accepts True or false in any casing.
                        return double.TryParse(GetAsString(pointer), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var ds) ? ds : 0.0D;
                    case QLSettingType.QL_SETTING_TYPE_INT:
                        return int.TryParse(GetAsString(pointer), out var i) ? i : 0;
                    case QLSettingType.QL_SETTING_TYPE_BOOL:
                        return bool.TryParse(GetAsString(pointer), out var b) ? b : false;
                    default:
                        throw new NotImplementedException("Not impletemented this QLSettingType");

                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(pointer);
            }

        }

        internal static void SetSettingsValue(int settingsId, string valueName, QLSettingType type, object value)
        {
            // Stays IntPtr.Zero if the STRING case gets a non-string value. The finally block
            // frees only a non-zero pointer.
            IntPtr ptr = IntPtr.Zero;
            try
            {
                switch (type)
                {
                    case QLSettingType.QL_SETTING_TYPE_STRING:
                        if (value is string valString)
                            ptr = Marshal.StringToHGlobalAnsi(valString);
                        break;
                    case QLSettingType.QL_SETTING_TYPE_INT:
                        // The cast unboxes, so value must be a boxed int. A boxed long or double
                        // throws InvalidCastException here, before any memory is allocated.
                        if (((int)value).ToString() is string valInt)
                            ptr = Marshal.StringToHGlobalAnsi(valInt);
                        break;
                    case QLSettingType.QL_SETTING_TYPE_DOUBLE:
                        // Convert.ToString with the invariant culture gives a dot decimal
                        // separator; for example, 2.5 becomes "2.5" on any locale.
                        if ((Convert.ToString(value, CultureInfo.InvariantCulture)) is string valDouble)
                            ptr = Marshal.StringToHGlobalAnsi(valDouble);
                        break;
                    case QLSettingType.QL_SETTING_TYPE_BOOL:
                        // bool.ToString yields "True" or "False".
                        if ((value.ToString()) is string valBool)
                            ptr = Marshal.StringToHGlobalAnsi(valBool);
                        break;
                    default:
                        throw new NotImplementedException("Not impletemented this QLSettingType");
                }

                var caller = _pInvokeManager.GetNativeFunction<QLSettings_SetValue?>();
                if (caller is null)
                    return;

                // As in GetSettingsValue, the text is always sent with the string setting type,
                // and ptr points at the ANSI copy made above. A missing export returns early, but
                // the finally block still frees ptr.
                caller(settingsId, new StringBuilder(valueName), QLSettingType.QL_SETTING_TYPE_STRING, ptr).WithErrorLogging();
            }
            finally
            {
                // Memory from StringToHGlobalAnsi is released with the matching FreeHGlobal.
                switch (type)
                {
                    case QLSettingType.QL_SETTING_TYPE_STRING:
                    case QLSettingType.QL_SETTING_TYPE_BOOL:
                    case QLSettingType.QL_SETTING_TYPE_INT:
                    case QLSettingType.QL_SETTING_TYPE_DOUBLE:
                        if (ptr != IntPtr.Zero)
                            Marshal.FreeHGlobal(ptr);
                        break;
                    default:
                        throw new NotImplementedException("Not impletemented this QLSettingType");
                }
            }
        }

        internal static bool SetPassword(int deviceId, string password)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_SetPassword?>();
            return func != null && func(deviceId, new StringBuilder(password)).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool CreateCalibration(ref int calibrationId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Create?>();
            // As in CreateSettings, 0 goes to the sourceId parameter and the new id comes back
            // through calibrationId. The bool reports whether that call returned OK.
            return func != null && func(0, ref calibrationId).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static bool LoadCalibration(string path, ref int calibrationId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Load?>();
            return func != null && func(new StringBuilder(path), ref calibrationId)
                .WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static void SaveCalibration(string path, int calibrationId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Save?>();
            if (func != null)
            {
                func(new StringBuilder(path), calibrationId).WithErrorLogging();
            }
        }

        internal static void ApplyCalibration(int deviceId, int calibrationId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_ApplyCalibration?>();
            if (func != null)
            {
                func(deviceId, calibrationId).WithErrorLogging();
            }
        }

        internal static void ApplyLastCalibration(int deviceId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLDevice_ApplyLastCalibration?>();
            if (func != null)
            {
                func(deviceId).WithErrorLogging();
            }
        }

        /// <summary>
        /// Binds the native QLCalibration_Initialize export, which takes the device, the
        /// calibration id and the calibration type.
        /// </summary>
        internal static bool StartCalibration(int deviceId, int calibrationId, QLCalibrationType type)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Initialize?>();
            return func != null && func(deviceId, calibrationId, type).WithErrorLogging() == QLError.QL_ERROR_OK;
        }

        internal static void CalibrateTarget(int calibrationId, int targetId, int duration)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Calibrate?>();
            if (func != null)
            {
                // The delegate's block argument is always passed as true here, and duration goes
                // through unchanged.
                func(calibrationId, targetId, duration, true).WithErrorLogging();
            }
        }

        internal static IEnumerable<QLCalibrationTarget> GetCalibrationTargets(int calibrationId, int targetCount)
        {
            // The array size comes from the caller's targetCount, and the count the native call
            // writes back through ref is not read. [In, Out] on the delegate lets the native side
            // fill the array.
            var targets = new QLCalibrationTarget[targetCount];
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_GetTargets?>();
            if (func != null)
            {
                func(calibrationId, ref targetCount, targets).WithErrorLogging();
            }
            return targets.OfType<QLCalibrationTarget>();
        }

        internal static void FinshCalibration(int calibrationId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Finalize?>();
            if (func != null)
            {
                func(calibrationId).WithErrorLogging();
            }
        }

        internal static void CancelCalibration(int calibrationId)
        {
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_Cancel?>();
            if (func != null)
            {
                func(calibrationId).WithErrorLogging();
            }
        }

        internal static QLCalibrationStatus GetCalibrationStatus(int calibrationId, int targetId)
        {
            // NO_DATA is returned when the export is missing; otherwise the native call may
            // overwrite it through ref.
            var state = QLCalibrationStatus.QL_CALIBRATION_STATUS_NO_DATA;
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_GetStatus?>();
            if (func != null)
            {
                func(calibrationId, targetId, ref state).WithErrorLogging();
            }
            return state;
        }

        internal static QLCalibrationScore? GetCalibrationScore(int calibrationId, int targetId, QLEyeType eyeType)
        {
            var score = new QLCalibrationScore();
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_GetScoring?>();
            // Null means the export was missing or the call was not OK, using the same
            // null-is-not-OK test as GetDeviceIds.
            if (func?.Invoke(calibrationId, targetId, eyeType, ref score)
                .WithErrorLogging() is not QLError.QL_ERROR_OK)
            {
                return null;
            }
            return score;
        }

        internal static void SetIndicator(int id, bool on)
        {
            // When on, the left indicator is put in CALIB mode and the right one in TRAKING mode;
            // when off, both are switched OFF. The same delegate type is looked up separately for
            // each side.
            var funcL = _pInvokeManager.GetNativeFunction<QLDevice_SetIndicator?>();
            if (funcL != null)
            {
                funcL.Invoke(
                    id,
                    QLIndicatorType.QL_INDICATOR_TYPE_LEFT,
                    on ? QLIndicatorMode.QL_INDICATOR_MODE_CALIB : QLIndicatorMode.QL_INDICATOR_MODE_OFF
                ).WithErrorLogging();
            }
            var funcR = _pInvokeManager.GetNativeFunction<QLDevice_SetIndicator?>();
            if (funcR != null)
            {
                funcR.Invoke(
                    id,
                    QLIndicatorType.QL_INDICATOR_TYPE_RIGHT,
                    on ? QLIndicatorMode.QL_INDICATOR_MODE_TRAKING : QLIndicatorMode.QL_INDICATOR_MODE_OFF
                ).WithErrorLogging();
            }
        }

        internal static bool GetIndicator(int id)
        {
            // Only the left indicator is read, and any mode other than OFF counts as on, so the
            // CALIB mode that SetIndicator gives it returns true. A missing export leaves OFF and
            // returns false.
            var indicatorMode = QLIndicatorMode.QL_INDICATOR_MODE_OFF;
            var func = _pInvokeManager.GetNativeFunction<QLDevice_GetIndicator?>();
            if (func != null)
            {
                func(id, QLIndicatorType.QL_INDICATOR_TYPE_LEFT, ref indicatorMode).WithErrorLogging();
            }
            return indicatorMode is not QLIndicatorMode.QL_INDICATOR_MODE_OFF;
        }

        internal static void AddCalibrationBias(int id, QLEyeType eye, float offsetX, float offsetY)
        {
            // Both offsets are multiplied by 100 before the call; for example, 0.05 becomes 5.
            var func = _pInvokeManager.GetNativeFunction<QLCalibration_AddBias?>();
            if (func != null)
            {
                func(
                    id,
                    eye,
                    offsetX * 100f,
                    offsetY * 100f
                )
                .WithErrorLogging();
            }
        }

        /// <summary>
        /// Creates a temporary settings object holding two keys, has the device export its values
        /// into it, and reads them back as bool and double. The results of these setup calls are
        /// not checked.
        /// </summary>
        internal static double QueryBestDistanceFromDevice(int deviceId)
        {
            const double DEFAULT_DISTANCE = 60d;
            int settingsId = -1;

            CreateSettings(ref settingsId);
            AddSetting(settingsId, "DefaultValid");
            AddSetting(settingsId, "DefaultDeviceDistance");
            ExportSettings(deviceId, settingsId);

            var valid = EyeTechWrapper.GetSettingsValue(settingsId, "DefaultValid", QLSettingType.QL_SETTING_TYPE_BOOL) is true;
            // The result falls back to 60 unless DefaultValid reads exactly true. A null distance
            // read also gives 60, while an unparsable distance reads as 0.0, since
            // GetSettingsValue returns null only on a native failure. For example, true and "55.5"
            // gives 55.5, and false gives 60.
            var distance = EyeTechWrapper.GetSettingsValue(settingsId, "DefaultDeviceDistance", QLSettingType.QL_SETTING_TYPE_DOUBLE) as double? ?? DEFAULT_DISTANCE;

            var resultDistance = valid ? distance : DEFAULT_DISTANCE;

            Logger.Instance.Trace($"Eyetech best distance = {resultDistance}");

            return resultDistance;
        }

        /// <summary>
        /// Extension on EyeTechSettings that imports the settings object by its Id, then runs the
        /// API-level and then the device-level ImportLastSettings, in that order. The three bool
        /// results are ignored.
        /// </summary>
        internal static void ApplySettingsToDevice(this EyeTechSettings settings, int deviceId)
        {
            EyeTechWrapper.ImportSettings(deviceId, settings.Id);
            EyeTechWrapper.ImportLastSettings();
            EyeTechWrapper.ImportLastSettings(deviceId);
        }


        /// <summary>
        /// Delegate signatures for the native exports. A method passes its delegate type to
        /// GetNativeFunction to obtain a callable export, and every one of them returns a QLError.
        /// </summary>
        private delegate QLError QLAPI_ExportSettings(int qLSettingsId);
        private delegate QLError QLAPI_GetVersion(int length, StringBuilder buffer);
        private delegate QLError QLAPI_ImportLastSettings();
        private delegate QLError QLAPI_ImportSettings(int qLSettingsId);
        // Calibration functions
        private delegate QLError QLCalibration_AddBias(
            int calibrationId,
            QLEyeType eye,
            float xOffset,
            float yOffset
        );
        private delegate QLError QLCalibration_Calibrate(
            int calibrationId,
            int targetId,
            int duration,
            bool block
        );
        private delegate QLError QLCalibration_Cancel(int calibrationId);
        private delegate QLError QLCalibration_Create(int sourceId, ref int calibrationId);
        private delegate QLError QLCalibration_Finalize(int calibrationId);
        private delegate QLError QLCalibration_GetScoring(
            int calibrationId,
            int targetId,
            QLEyeType eye,
            ref QLCalibrationScore score
        );
        private delegate QLError QLCalibration_GetStatus(
            int calibrationId,
            int targetId,
            ref QLCalibrationStatus calibrationStatus
        );
        /// <summary>
        /// [In, Out] marshals the target array both ways, so values written by the native side
        /// reach the managed array.
        /// </summary>
        private delegate QLError QLCalibration_GetTargets(
            int calibrationId,
            ref int numTargets,
            [In, Out] QLCalibrationTarget[] targets
        );
        private delegate QLError QLCalibration_Initialize(
            int deviceId,
            int calibrationId,
            QLCalibrationType calibrationType
        );
        private delegate QLError QLCalibration_Load(StringBuilder path, ref int calibrationId);
        private delegate QLError QLCalibration_Save(StringBuilder path, int calibrationId);
        private delegate QLError QLDeviceGroup_AddDevice(int groupId, int deviceId);
        private delegate QLError QLDeviceGroup_Create(ref int groupId);
        private delegate QLError QLDeviceGroup_Enumerate(
            int groupId,
            ref int numDevices,
            int[]? deviceIdBuffer
        );
        private delegate QLError QLDeviceGroup_RemoveDevice(int groupId, int deviceId);
        private delegate QLError QLDevice_ApplyCalibration(int deviceId, int calibrationId);
        private delegate QLError QLDevice_ApplyLastCalibration(int deviceId);
        private delegate QLError QLDevice_CalibrateEyeRadius(
            int deviceId,
            float distance,
            ref float leftRadius,
            ref float rightRadius
        );
        private delegate QLError QLDevice_Enumerate(ref int numDevices, int[]? deviceIdBuffer);
        private delegate QLError QLDevice_ExportSettings(int deviceId, int settingsId);
        // Frame functions
        private delegate QLError QLDevice_GetFrame32(
            int deviceOrGroupId,
            int waitTime,
            ref QLFrameData32 frame
        );
        private delegate QLError QLDevice_GetFrame64(
            int deviceOrGroupId,
            int waitTime,
            ref QLFrameData64 frame
        );
        private delegate QLError QLDevice_GetIndicator(
            int deviceOrGroupId,
            QLIndicatorType indicatorType,
            ref QLIndicatorMode indicatorMode
        );
        // Device functions
        private delegate QLError QLDevice_GetInfo(int deviceId, ref QLDeviceInfo info);
        private delegate QLError QLDevice_GetStatus(int deviceId, ref QLDeviceStatus status);
        private delegate QLError QLDevice_ImportLastSettings(int deviceOrGroupId);
        private delegate QLError QLDevice_ImportSettings(int deviceOrGroupId, int settingsId);
        private delegate QLError QLDevice_IsSettingSupported(int deviceId, StringBuilder settingName);
        private delegate QLError QLDevice_SetIndicator(
            int deviceOrGroupId,
            QLIndicatorType indicatorType,
            QLIndicatorMode indicatorMode
        );
        private delegate QLError QLDevice_SetPassword(int deviceId, StringBuilder password);
        private delegate QLError QLDevice_Start(int deviceOrGroupId);
        private delegate QLError QLDevice_Stop(int deviceOrGroupId);
        private delegate QLError QLDevice_Stop_All();
        private delegate QLError QLSettings_AddSetting(int settingsId, StringBuilder settingName);
        // Settings functions
        private delegate QLError QLSettings_Create(int sourceId, ref int settingsId);
        /// <summary>
        /// value is a caller-allocated buffer, size is the limit reported for it by
        /// GetSettingsValue, and settingType is the type in which the value is requested.
        /// </summary>
        private delegate QLError QLSettings_GetValue(
            int settingsId,
            StringBuilder settingName,
            QLSettingType settingType,
            int size,
            IntPtr value
        );
        private delegate QLError QLSettings_GetValueStringSize(
            int settingsId,
            StringBuilder settingName,
            ref int size
        );
        /// <summary>
        /// The [Out] attribute together with out makes settingsId output-only in marshalling.
        /// </summary>
        private delegate QLError QLSettings_Load(
            StringBuilder path,
            [Out] out int settingsId
        );
        private delegate QLError QLSettings_RemoveSetting(int settingsId, StringBuilder settingName);
        private delegate QLError QLSettings_Save(StringBuilder path, int settingsId);
        /// <summary>
        /// value points at an unmanaged ANSI string that SetSettingsValue allocates before the call
        /// and frees after it.
        /// </summary>
        private delegate QLError QLSettings_SetValue(
            int settingsId,
            StringBuilder settingName,
            QLSettingType settingType,
            IntPtr value
        );
    }
}
