/*
 * Holds one process-wide Tobii API context and the helpers that use it. InitApi creates the
 * context once, the device, parsing and display-area calls require it, and Terminate destroys it
 * so it can be created again. Detection uses its own short-lived context, so it works before
 * initialisation. Native error codes pass through WithLogging or WithFilteredLogging, which log
 * the code's enum name and turn it into a bool or hand it back.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Desktop.API.Tobii;
using SyreVan.EyeGaze.Desktop.Util;
using KnownDevice = SyreVan.EyeGaze.Desktop.Util.KnownDevice;
using SyreVan.EyeGaze.Util;
using SyreVan.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Tobii.StreamEngine;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    public static class TobiiWrapper
    {
        /// <summary>
        /// Zero means not created, and ValidatePointers throws on it.
        /// </summary>
        static IntPtr _apiContext;
        /// <summary>
        /// Kept in a static field so the logging delegate stays referenced while native code may
        /// call it. IsTrackerDetected reuses it.
        /// </summary>
        static tobii_custom_log_t _customLog;

        internal static bool InitApi()
        {
            // Repeated calls return true without creating a second context.
            if (_apiContext != IntPtr.Zero)
                return true;

            _customLog = new tobii_custom_log_t
            {
                log_func = (_, __, msg) => Logger.Instance.Trace($"TobiiLog: {msg}"),
            };
            return Interop.tobii_api_create(out _apiContext, _customLog)
                .WithLogging("Failed to create tobii api - {0}");
        }

        /// <summary>
        /// Should only be called when tobii pointer isnt yet created.
        /// </summary>
        internal static bool IsTrackerDetected()
        {
            // Starts at zero so the finally block destroys only a context that was actually
            // created.
            var pointer = IntPtr.Zero;
            try
            {
                if (!Interop.tobii_api_create(out pointer, _customLog)
                    .WithLogging("Failed to create tobii api - {0}"))
                    return false;

                // No timeout is passed, so the enumeration makes a single pass.
                return ListEyeTrackers(apiContextOverride: pointer).Any();
            }
            finally
            {
                if(pointer != IntPtr.Zero)
                    Interop.tobii_api_destroy(pointer).WithLogging("Failed to destroy tobii api - {0}");
            }
        }

        internal static List<string> ListEyeTrackers(DateTime? timeout = null, IntPtr? apiContextOverride = null)
        {
            // An override lets enumeration run against a temporary context instead of the shared
            // one.
            var ptr = apiContextOverride ?? _apiContext;
            ValidatePointers(ptr);

            var urls = new List<string>();

            // With no timeout the loop makes one pass; with a timeout it retries until the clock
            // passes it. Example: a 5 s timeout with 400 ms pauses gives roughly a dozen passes.
            while (!timeout.HasValue || DateTime.Now < timeout.Value)
            {
                if (Interop.tobii_enumerate_local_device_urls(ptr, out urls)
                    .WithLogging("Failed to get device urls")
                    && urls.Any())
                    break;
                const uint deviceGenerations = 14;
                // Falls back to the extended enumeration, passing the constant 14, when the
                // standard call finds nothing.
                if (Interop.tobii_enumerate_local_device_urls_ex(ptr, out urls, deviceGenerations)
                    .WithLogging("Failed to get legacy device urls")
                    && urls.Any())
                    break;

                if (!timeout.HasValue)
                    return urls;

                Thread.Sleep(TimeBetweenReconnectCalls);

            }

            // May be empty when the timeout passes without a device being found.
            return urls;
        }

        internal static TobiiEyeTracker Create(string url, string license)
        {
            ValidatePointers(_apiContext);

            var validation = new List<tobii_license_validation_result_t>();
            const Interop.tobii_field_of_use_t fieldOfUse = Interop.tobii_field_of_use_t.TOBII_FIELD_OF_USE_INTERACTIVE;
            var success = Interop.tobii_device_create_ex(_apiContext, url, fieldOfUse, new[] { license }, validation, out var deviceContext)
                .WithLogging("Failed to create tobii device - {0}");

            // Every non-OK validation result is logged, even when device creation succeeded.
            foreach (var invalidLicense in validation.Where(l => l != tobii_license_validation_result_t.TOBII_LICENSE_VALIDATION_RESULT_OK))
                Logger.Instance.Warn($"Tobii licencing issue - {invalidLicense}");

            // A context returned alongside a failure is destroyed, so it does not outlive the
            // failed create.
            if (!success && deviceContext != IntPtr.Zero)
                Interop.tobii_device_destroy(deviceContext).WithLogging("Failed to destory tobii device - {0}");

            // Null signals failure to callers, and a success with a zero context also counts as
            // failure.
            return !success || deviceContext == IntPtr.Zero ? null : new TobiiEyeTracker(deviceContext);
        }

        internal static IEnumerable<tobii_calibration_point_data_t> ParseCalibrationData(byte[] data)
        {
            ValidatePointers(_apiContext);

            // A parse failure yields an empty sequence, not null.
            return Interop.tobii_calibration_parse(_apiContext, data, out var rawData)
                .WithLogging("Failed to parse calibration data - {0}")
                ? rawData
                : Enumerable.Empty<tobii_calibration_point_data_t>();
        }

        internal static tobii_display_area_t? CalculateDisplayArea(this TobiiEyeTracker tracker, KnownDevice.DeviceInfo deviceInfo = null)
        {
            ValidatePointers(_apiContext);

            // Device info dimensions take precedence over the physical screen size. A zero side
            // means the size is unknown, so no area is computed.
            var width = deviceInfo?.Width ?? DpiHelper.PhysicalScreenWidth;
            var height = deviceInfo?.Height ?? DpiHelper.PhysicalScreenHeight;
            if (width == 0 || height == 0)
                return null;

            if (!Interop.tobii_get_geometry_mounting(tracker.Context, out var geometry)
                .WithLogging("Failed to get tobii device geometry - {0}"))
                return null;

            // Combines the screen size with the device's mounting geometry, passing 0 for the
            // offset argument.
            if (!Interop.tobii_calculate_display_area_basic(_apiContext, width, height, 0, ref geometry, out var displayArea)
                .WithLogging("Failed to calculate new display area - {0}"))
                return null;

            Logger.Instance.Info($"Calculated new display area for screen [{width}, {height}]");

            return displayArea;
        }

        internal static void Terminate()
        {
            if (_apiContext == IntPtr.Zero)
                return;

            Interop.tobii_api_destroy(_apiContext).WithLogging("Failed to destroy tobii api - {0}");
            // Resetting to zero lets InitApi create a new context later.
            _apiContext = IntPtr.Zero;
        }

        /// <summary>
        /// Pause between enumeration passes in ListEyeTrackers.
        /// </summary>
        internal static readonly TimeSpan TimeBetweenReconnectCalls = TimeSpan.FromMilliseconds(400);
        internal static readonly TimeSpan ReconnectionTimeout = TimeSpan.FromSeconds(15D);
        internal static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(5D);

        /// <summary>
        /// Logs, then returns the given value, so a failure can be reported inside a return
        /// expression.
        /// </summary>
        internal static T LogError<T>(string msg, T ret)
        {
            Logger.Instance.Error(msg);
            return ret;
        }

        internal static string ToLogString(this tobii_device_info_t device)
            => $"Tobii device: {device.model}, generation: {device.generation}, firmware version: {device.firmware_version}, serial number: {device.serial_number}";

        /// <summary>
        /// A 4 mm square centred on the origin with z left at 0. IsDefault treats it like an unset
        /// area.
        /// </summary>
        internal static readonly tobii_display_area_t DefaultDisplayArea = new tobii_display_area_t
        {
            bottom_left_mm_xyz = new TobiiVector3 { x = -2f, y = -2f },
            top_left_mm_xyz = new TobiiVector3 { x = -2f, y = 2f },
            top_right_mm_xyz = new TobiiVector3 { x = 2f, y = 2f },
        };

        internal static string ToLogString(this tobii_display_area_t area)
            => $"[TopLeft {ToLogString(area.top_left_mm_xyz)}, TopRight {ToLogString(area.top_right_mm_xyz)}, BottomLeft {ToLogString(area.bottom_left_mm_xyz)}]";
        internal static string ToLogString(this TobiiVector3 v)
            => $"({v.x}, {v.y}, {v.z})";
        /// <summary>
        /// True for this placeholder or an all-zero struct, letting callers tell that no real area
        /// is set.
        /// </summary>
        internal static bool IsDefault(this tobii_display_area_t displayArea)
            => displayArea.Equals(DefaultDisplayArea) || displayArea.Equals(default(tobii_display_area_t));

        /// <summary>
        /// Maps a 0–1 point to pixels without adding the rect origin. Example: (0.5, 0.25) in a
        /// 1920×1080 rect gives (960, 270).
        /// </summary>
        internal static Point ScaleNormalisedPoint(this Point point, Int32Rect rect)
            => new Point(point.X * rect.Width, point.Y * rect.Height);

        /// <summary>
        /// Mirrors x and drops z. Example: (0.2, 0.7, z) becomes (0.8, 0.7).
        /// </summary>
        internal static Point Convert3DPoint(this TobiiVector3 point)
            => new Point(1 - point.x, point.y);

        /// <summary>
        /// Returns true only for NO_ERROR. Otherwise it logs the message with the error's enum name
        /// in place of {0}.
        /// </summary>
        internal static bool WithLogging(this tobii_error_t error, string msg)
        {
            if (error == tobii_error_t.TOBII_ERROR_NO_ERROR)
                return true;

            Logger.Instance.ErrorFormat(msg, Enum.GetName(typeof(tobii_error_t), error));
            return false;
        }

        /// <summary>
        /// Returns the code unchanged so callers can branch on it, and logs only errors not in the
        /// ignored list.
        /// </summary>
        internal static tobii_error_t WithFilteredLogging(this tobii_error_t error, string msg, params tobii_error_t[] ignored)
        {
            if (error != tobii_error_t.TOBII_ERROR_NO_ERROR && !ignored.Contains(error))
                Logger.Instance.ErrorFormat(msg, Enum.GetName(typeof(tobii_error_t), error));
            return error;
        }

        /// <summary>
        /// CallerMemberName fills in the calling method, so the exception names where the
        /// uninitialised context was used.
        /// </summary>
        internal static void ValidatePointers(this IntPtr ptr, [CallerMemberName] string caller = null)
        {
            if (ptr == IntPtr.Zero)
                throw new Exception($"{caller} call failed, uninitilized tobii pointer");
        }
    }
}
