// Stands in for Tobii.StreamEngine (the managed binding of the Stream Engine library) and the eye tracker behind
// it (a device): the members the eye gaze driver calls. The tracker is the Tracker class below: one tracker on
// this machine, which streams the gaze and eye positions a test puts in front of it and calibrates on the gaze
// looked at each target. It holds no licence store: it works for interactive use without a licence and refuses
// every licence key it is given, as it cannot validate one.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Tobii.StreamEngine
{
    public enum tobii_error_t
    {
        TOBII_ERROR_NO_ERROR,
        TOBII_ERROR_INTERNAL,
        TOBII_ERROR_INSUFFICIENT_LICENSE,
        TOBII_ERROR_NOT_SUPPORTED,
        TOBII_ERROR_NOT_AVAILABLE,
        TOBII_ERROR_CONNECTION_FAILED,
        TOBII_ERROR_TIMED_OUT,
        TOBII_ERROR_INVALID_PARAMETER,
        TOBII_ERROR_CALIBRATION_NOT_STARTED,
        TOBII_ERROR_CALIBRATION_ALREADY_STARTED,
    }

    public enum tobii_stream_t
    {
        TOBII_STREAM_GAZE_POINT,
        TOBII_STREAM_EYE_POSITION_NORMALIZED,
        TOBII_STREAM_USER_POSITION_GUIDE,
    }

    public enum tobii_validity_t { TOBII_VALIDITY_INVALID, TOBII_VALIDITY_VALID }
    public enum tobii_enabled_eye_t { TOBII_ENABLED_EYE_LEFT, TOBII_ENABLED_EYE_RIGHT, TOBII_ENABLED_EYE_BOTH }
    public enum tobii_log_level_t { TOBII_LOG_LEVEL_ERROR, TOBII_LOG_LEVEL_WARN, TOBII_LOG_LEVEL_INFO, TOBII_LOG_LEVEL_DEBUG, TOBII_LOG_LEVEL_TRACE }

    public enum tobii_license_validation_result_t
    {
        TOBII_LICENSE_VALIDATION_RESULT_OK,
        TOBII_LICENSE_VALIDATION_RESULT_TAMPERED,
        TOBII_LICENSE_VALIDATION_RESULT_INVALID_APPLICATION_SIGNATURE,
        TOBII_LICENSE_VALIDATION_RESULT_NONSIGNED_APPLICATION,
        TOBII_LICENSE_VALIDATION_RESULT_EXPIRED,
    }

    public enum tobii_calibration_point_status_t
    {
        TOBII_CALIBRATION_POINT_STATUS_FAILED_OR_INVALID,
        TOBII_CALIBRATION_POINT_STATUS_VALID_BUT_NOT_USED_IN_CALIBRATION,
        TOBII_CALIBRATION_POINT_STATUS_VALID_AND_USED_IN_CALIBRATION,
    }

    public struct TobiiVector2 { public float x, y; }
    public struct TobiiVector3 { public float x, y, z; }

    public struct tobii_device_info_t
    {
        public string serial_number;
        public string model;
        public string generation;
        public string firmware_version;
    }

    public struct tobii_display_area_t
    {
        public TobiiVector3 top_left_mm_xyz;
        public TobiiVector3 top_right_mm_xyz;
        public TobiiVector3 bottom_left_mm_xyz;
    }

    public struct tobii_geometry_mounting_t
    {
        public int guides;
        public float width_mm;
        public float angle_deg;
        public TobiiVector3 external_offset_mm_xyz;
    }

    public struct tobii_gaze_point_t
    {
        public long timestamp_us;
        public tobii_validity_t validity;
        public TobiiVector2 position;
    }

    public struct tobii_eye_position_normalized_t
    {
        public long timestamp_us;
        public tobii_validity_t left_validity;
        public TobiiVector3 left;
        public tobii_validity_t right_validity;
        public TobiiVector3 right;
    }

    public struct tobii_user_position_guide_t
    {
        public long timestamp_us;
        public tobii_validity_t left_position_validity;
        public TobiiVector3 left_position_normalized_xyz;
        public tobii_validity_t right_position_validity;
        public TobiiVector3 right_position_normalized_xyz;
    }

    public struct tobii_calibration_point_data_t
    {
        public TobiiVector2 point_xy;
        public tobii_calibration_point_status_t left_status;
        public TobiiVector2 left_mapping_xy;
        public tobii_calibration_point_status_t right_status;
        public TobiiVector2 right_mapping_xy;
    }

    public delegate void tobii_log_func_t(IntPtr log_context, tobii_log_level_t level, string text);

    public struct tobii_custom_log_t
    {
        public IntPtr log_context;
        public tobii_log_func_t log_func;
    }

    public delegate void tobii_gaze_point_callback_t(ref tobii_gaze_point_t gaze_point, IntPtr user_data);
    public delegate void tobii_eye_position_normalized_callback_t(ref tobii_eye_position_normalized_t eye_position, IntPtr user_data);
    public delegate void tobii_user_position_guide_callback_t(ref tobii_user_position_guide_t user_position_guide, IntPtr user_data);

    public static class Interop
    {
        public enum tobii_field_of_use_t { TOBII_FIELD_OF_USE_INTERACTIVE = 1, TOBII_FIELD_OF_USE_ANALYTICAL = 2 }

        private static readonly ConcurrentDictionary<IntPtr, Device> _devices = new ConcurrentDictionary<IntPtr, Device>();
        private static readonly ConcurrentDictionary<IntPtr, bool> _apis = new ConcurrentDictionary<IntPtr, bool>();
        private static long _handles;

        private static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref _handles));

        public static tobii_error_t tobii_api_create(out IntPtr api, tobii_custom_log_t custom_log)
        {
            // custom_log is not kept, so the log function is never called, whereas the library
            // reports its messages through it.
            api = NewHandle();
            _apis[api] = true;
            return tobii_error_t.TOBII_ERROR_NO_ERROR;
        }

        public static tobii_error_t tobii_api_destroy(IntPtr api)
            => _apis.TryRemove(api, out _) ? tobii_error_t.TOBII_ERROR_NO_ERROR : tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;

        public static tobii_error_t tobii_enumerate_local_device_urls(IntPtr api, out List<string> urls)
        {
            urls = new List<string>();
            if (!_apis.ContainsKey(api)) return tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;
            if (Tracker.PluggedIn) urls.Add(Tracker.Url);
            return tobii_error_t.TOBII_ERROR_NO_ERROR;
        }

        /// <summary>
        /// device_generations is ignored: the tracker is listed whenever it is plugged in, whatever
        /// its Generation, whereas the library lists only devices of the generations in the mask.
        /// </summary>
        public static tobii_error_t tobii_enumerate_local_device_urls_ex(IntPtr api, out List<string> urls, uint device_generations)
            => tobii_enumerate_local_device_urls(api, out urls);

        public static tobii_error_t tobii_device_create_ex(IntPtr api, string url, tobii_field_of_use_t field_of_use, string[] licenses,
            List<tobii_license_validation_result_t> license_results, out IntPtr device)
        {
            device = IntPtr.Zero;
            if (!_apis.ContainsKey(api) || url != Tracker.Url) return tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;
            if (!Tracker.PluggedIn) return tobii_error_t.TOBII_ERROR_CONNECTION_FAILED;
            var keys = (licenses ?? Array.Empty<string>()).Where(l => !string.IsNullOrEmpty(l)).ToList();
            foreach (var key in keys)
                license_results?.Add(tobii_license_validation_result_t.TOBII_LICENSE_VALIDATION_RESULT_TAMPERED);
            if (keys.Any()) return tobii_error_t.TOBII_ERROR_INSUFFICIENT_LICENSE;
            device = NewHandle();
            _devices[device] = new Device();
            return tobii_error_t.TOBII_ERROR_NO_ERROR;
        }

        public static tobii_error_t tobii_device_destroy(IntPtr device)
            => _devices.TryRemove(device, out _) ? tobii_error_t.TOBII_ERROR_NO_ERROR : tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;

        public static tobii_error_t tobii_device_reconnect(IntPtr device)
            => !_devices.ContainsKey(device) ? tobii_error_t.TOBII_ERROR_INVALID_PARAMETER
                : Tracker.PluggedIn ? tobii_error_t.TOBII_ERROR_NO_ERROR : tobii_error_t.TOBII_ERROR_CONNECTION_FAILED;

        public static tobii_error_t tobii_get_device_info(IntPtr device, out tobii_device_info_t info)
        {
            // Filled from the Tracker settings even for an unknown handle, with the firmware
            // version always 1.0.0; the library reads these from the device.
            info = new tobii_device_info_t { serial_number = Tracker.SerialNumber, model = Tracker.Model, generation = Tracker.Generation, firmware_version = "1.0.0" };
            return With(device, d => tobii_error_t.TOBII_ERROR_NO_ERROR);
        }

        public static tobii_error_t tobii_stream_supported(IntPtr device, tobii_stream_t stream, out bool supported)
        {
            supported = stream != tobii_stream_t.TOBII_STREAM_USER_POSITION_GUIDE || Tracker.Generation != "G5";
            return With(device, d => tobii_error_t.TOBII_ERROR_NO_ERROR);
        }

        public static tobii_error_t tobii_get_geometry_mounting(IntPtr device, out tobii_geometry_mounting_t geometry)
        {
            // The same fixed mounting for every device, whereas the library reports the mounting
            // of the connected tracker.
            geometry = new tobii_geometry_mounting_t { guides = 2, width_mm = 300, angle_deg = 20 };
            return With(device, d => tobii_error_t.TOBII_ERROR_NO_ERROR);
        }

        // The screen stands upright above the tracker, its lower edge centred on it.
        public static tobii_error_t tobii_calculate_display_area_basic(IntPtr api, float width_mm, float height_mm, float offset_x_mm,
            ref tobii_geometry_mounting_t geometry, out tobii_display_area_t display_area)
        {
            // The geometry argument is ignored, so the tracker's mounting angle and offset neither
            // tilt nor move the area (every z stays 0), and the area is set even when the call
            // then fails.
            display_area = new tobii_display_area_t
            {
                bottom_left_mm_xyz = new TobiiVector3 { x = offset_x_mm - width_mm / 2 },
                top_left_mm_xyz = new TobiiVector3 { x = offset_x_mm - width_mm / 2, y = height_mm },
                top_right_mm_xyz = new TobiiVector3 { x = offset_x_mm + width_mm / 2, y = height_mm },
            };
            return _apis.ContainsKey(api) && width_mm > 0 && height_mm > 0 ? tobii_error_t.TOBII_ERROR_NO_ERROR : tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;
        }

        public static tobii_error_t tobii_get_display_area(IntPtr device, out tobii_display_area_t area)
        {
            area = _devices.TryGetValue(device, out var d) ? d.DisplayArea : default;
            return With(device, _ => tobii_error_t.TOBII_ERROR_NO_ERROR);
        }

        public static tobii_error_t tobii_set_display_area(IntPtr device, ref tobii_display_area_t area)
        {
            var value = area;
            return With(device, d => { d.DisplayArea = value; return tobii_error_t.TOBII_ERROR_NO_ERROR; });
        }

        public static tobii_error_t tobii_gaze_point_subscribe(IntPtr device, tobii_gaze_point_callback_t callback, IntPtr user_data)
            => With(device, d => { d.Gaze = callback; return tobii_error_t.TOBII_ERROR_NO_ERROR; });
        public static tobii_error_t tobii_gaze_point_unsubscribe(IntPtr device)
            => With(device, d => { d.Gaze = null; return tobii_error_t.TOBII_ERROR_NO_ERROR; });
        public static tobii_error_t tobii_eye_position_normalized_subscribe(IntPtr device, tobii_eye_position_normalized_callback_t callback, IntPtr user_data)
            => With(device, d => { d.EyePosition = callback; return tobii_error_t.TOBII_ERROR_NO_ERROR; });
        public static tobii_error_t tobii_eye_position_normalized_unsubscribe(IntPtr device)
            => With(device, d => { d.EyePosition = null; return tobii_error_t.TOBII_ERROR_NO_ERROR; });
        public static tobii_error_t tobii_user_position_guide_subscribe(IntPtr device, tobii_user_position_guide_callback_t callback, IntPtr user_data)
            => With(device, d => { d.PositionGuide = callback; return tobii_error_t.TOBII_ERROR_NO_ERROR; });
        public static tobii_error_t tobii_user_position_guide_unsubscribe(IntPtr device)
            => With(device, d => { d.PositionGuide = null; return tobii_error_t.TOBII_ERROR_NO_ERROR; });

        public static tobii_error_t tobii_wait_for_callbacks(IntPtr[] devices)
        {
            // The devices argument is ignored: a sample queued for any handle ends the wait,
            // whereas the library waits on the devices it is given.
            var end = DateTime.Now.AddMilliseconds(100);
            while (DateTime.Now < end)
            {
                if (!Tracker.PluggedIn) return tobii_error_t.TOBII_ERROR_CONNECTION_FAILED;
                if (!Tracker.Samples.IsEmpty) return tobii_error_t.TOBII_ERROR_NO_ERROR;
                Thread.Sleep(5);
            }
            return tobii_error_t.TOBII_ERROR_TIMED_OUT;
        }

        public static tobii_error_t tobii_device_process_callbacks(IntPtr device)
        {
            if (!Tracker.PluggedIn) return tobii_error_t.TOBII_ERROR_CONNECTION_FAILED;
            return With(device, d =>
            {
                // Samples is one queue for the whole machine, so the first device handle to
                // process it drains every sample and any other handle gets none, whereas the
                // library streams each device its own data.
                while (Tracker.Samples.TryDequeue(out var s))
                {
                    // Timestamps stay 0 and each callback gets IntPtr.Zero rather than the
                    // user_data given when subscribing, whereas the library stamps each sample and
                    // passes that user_data back.
                    var gaze = new tobii_gaze_point_t { validity = s.Gaze.HasValue ? tobii_validity_t.TOBII_VALIDITY_VALID : tobii_validity_t.TOBII_VALIDITY_INVALID, position = s.Gaze ?? default };
                    d.Gaze?.Invoke(ref gaze, IntPtr.Zero);
                    var leftValid = s.LeftEye.HasValue ? tobii_validity_t.TOBII_VALIDITY_VALID : tobii_validity_t.TOBII_VALIDITY_INVALID;
                    var rightValid = s.RightEye.HasValue ? tobii_validity_t.TOBII_VALIDITY_VALID : tobii_validity_t.TOBII_VALIDITY_INVALID;
                    var guide = new tobii_user_position_guide_t { left_position_validity = leftValid, left_position_normalized_xyz = s.LeftEye ?? default, right_position_validity = rightValid, right_position_normalized_xyz = s.RightEye ?? default };
                    d.PositionGuide?.Invoke(ref guide, IntPtr.Zero);
                    var position = new tobii_eye_position_normalized_t { left_validity = leftValid, left = s.LeftEye ?? default, right_validity = rightValid, right = s.RightEye ?? default };
                    d.EyePosition?.Invoke(ref position, IntPtr.Zero);
                    if (s.Gaze.HasValue) d.LastGaze = s.Gaze.Value;
                }
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });
        }

        public static tobii_error_t tobii_calibration_start(IntPtr device, tobii_enabled_eye_t enabled_eye)
            => With(device, d =>
            {
                if (d.Collected != null) return tobii_error_t.TOBII_ERROR_CALIBRATION_ALREADY_STARTED;
                d.Collected = new List<tobii_calibration_point_data_t>();
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });

        public static tobii_error_t tobii_calibration_stop(IntPtr device)
            => With(device, d =>
            {
                if (d.Collected == null) return tobii_error_t.TOBII_ERROR_CALIBRATION_NOT_STARTED;
                d.Collected = null;
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });

        // The mapping of a target is where the user looked while it was shown.
        public static tobii_error_t tobii_calibration_collect_data_2d(IntPtr device, float x, float y)
            => With(device, d =>
            {
                if (d.Collected == null) return tobii_error_t.TOBII_ERROR_CALIBRATION_NOT_STARTED;
                var status = tobii_calibration_point_status_t.TOBII_CALIBRATION_POINT_STATUS_VALID_AND_USED_IN_CALIBRATION;
                // Recorded at once with the last valid gaze seen, (0, 0) before any, and marked
                // valid and used for both eyes even if the user looked away, whereas the library
                // gathers gaze while the target is shown and can mark a point failed.
                d.Collected.Add(new tobii_calibration_point_data_t { point_xy = new TobiiVector2 { x = x, y = y }, left_status = status, left_mapping_xy = d.LastGaze, right_status = status, right_mapping_xy = d.LastGaze });
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });

        public static tobii_error_t tobii_calibration_discard_data_2d(IntPtr device, float x, float y)
            => With(device, d =>
            {
                if (d.Collected == null) return tobii_error_t.TOBII_ERROR_CALIBRATION_NOT_STARTED;
                d.Collected.RemoveAll(p => Math.Abs(p.point_xy.x - x) < 0.01 && Math.Abs(p.point_xy.y - y) < 0.01);
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });

        public static tobii_error_t tobii_calibration_compute_and_apply(IntPtr device)
            => With(device, d =>
            {
                if (d.Collected == null || d.Collected.Count == 0) return tobii_error_t.TOBII_ERROR_CALIBRATION_NOT_STARTED;
                // The points are only stored: the gaze handed to the callbacks is never corrected
                // by them, whereas the library applies the calibration it computes to the gaze it
                // streams.
                d.Calibration = Serialize(d.Collected);
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });

        public static tobii_error_t tobii_calibration_retrieve(IntPtr device, out byte[] data)
        {
            data = _devices.TryGetValue(device, out var d) ? d.Calibration : null;
            return data == null ? tobii_error_t.TOBII_ERROR_NOT_AVAILABLE : tobii_error_t.TOBII_ERROR_NO_ERROR;
        }

        public static tobii_error_t tobii_calibration_apply(IntPtr device, byte[] data)
            => With(device, d =>
            {
                if (Parse(data) == null) return tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;
                d.Calibration = data;
                return tobii_error_t.TOBII_ERROR_NO_ERROR;
            });

        public static tobii_error_t tobii_calibration_parse(IntPtr api, byte[] data, out List<tobii_calibration_point_data_t> points)
        {
            points = Parse(data);
            return points == null ? tobii_error_t.TOBII_ERROR_INVALID_PARAMETER : tobii_error_t.TOBII_ERROR_NO_ERROR;
        }

        private static tobii_error_t With(IntPtr device, Func<Device, tobii_error_t> action)
            => _devices.TryGetValue(device, out var d) ? action(d) : tobii_error_t.TOBII_ERROR_INVALID_PARAMETER;

        // Calibration data: "TSC1", then per point the target and the two eyes' mappings, 6 floats.
        private static byte[] Serialize(List<tobii_calibration_point_data_t> points)
        {
            var floats = points.SelectMany(p => new[] { p.point_xy.x, p.point_xy.y, p.left_mapping_xy.x, p.left_mapping_xy.y, p.right_mapping_xy.x, p.right_mapping_xy.y });
            return new byte[] { (byte)'T', (byte)'S', (byte)'C', (byte)'1' }.Concat(floats.SelectMany(BitConverter.GetBytes)).ToArray();
        }

        private static List<tobii_calibration_point_data_t> Parse(byte[] data)
        {
            if (data == null || data.Length < 4 || data[0] != 'T' || data[1] != 'S' || data[2] != 'C' || data[3] != '1' || (data.Length - 4) % 24 != 0) return null;
            var status = tobii_calibration_point_status_t.TOBII_CALIBRATION_POINT_STATUS_VALID_AND_USED_IN_CALIBRATION;
            return Enumerable.Range(0, (data.Length - 4) / 24).Select(i =>
            {
                float F(int k) => BitConverter.ToSingle(data, 4 + i * 24 + k * 4);
                return new tobii_calibration_point_data_t
                {
                    point_xy = new TobiiVector2 { x = F(0), y = F(1) },
                    left_status = status, left_mapping_xy = new TobiiVector2 { x = F(2), y = F(3) },
                    right_status = status, right_mapping_xy = new TobiiVector2 { x = F(4), y = F(5) },
                };
            }).ToList();
        }

        private sealed class Device
        {
            public tobii_display_area_t DisplayArea;
            public tobii_gaze_point_callback_t Gaze;
            public tobii_eye_position_normalized_callback_t EyePosition;
            public tobii_user_position_guide_callback_t PositionGuide;
            public List<tobii_calibration_point_data_t> Collected;
            public byte[] Calibration;
            public TobiiVector2 LastGaze;
        }
    }

    /// <summary>The eye tracker of this machine, as a test drives it.</summary>
    public static class Tracker
    {
        internal static readonly ConcurrentQueue<(TobiiVector2? Gaze, TobiiVector3? LeftEye, TobiiVector3? RightEye)> Samples = new();

        public static bool PluggedIn { get; set; } = true;
        public static string Url { get; set; } = "tobii-ttp://standin-0001";
        public static string SerialNumber { get; set; } = "STANDIN-0001";
        public static string Model { get; set; } = "Stand-in eye tracker";
        public static string Generation { get; set; } = "IS4";

        /// <summary>The user looks at a point of the screen (normalised), or away (null); the eyes are where the tracker sees them.</summary>
        public static void Look(float? x, float? y, TobiiVector3? leftEye = null, TobiiVector3? rightEye = null)
            => Samples.Enqueue((x.HasValue && y.HasValue ? new TobiiVector2 { x = x.Value, y = y.Value } : null, leftEye, rightEye));
    }
}
