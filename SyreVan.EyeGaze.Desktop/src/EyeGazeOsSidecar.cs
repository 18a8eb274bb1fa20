/*
 * Declares the managed counterparts of a native eye-tracker interface's calibration and device
 * types. It uses plain structs for calibration targets, scores and device information, and enums
 * whose members carry explicit numbers. C# structs default to sequential layout, and the enum
 * numbers are what cross the native boundary. Field order and values must therefore stay exactly
 * as declared.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop
{
    public struct QLCalibrationScore
    {
        public float x;
        public float y;
        public float score;
    }

    public enum QLCalibrationStatus
    {
        QL_CALIBRATION_STATUS_OK = 0,
        QL_CALIBRATION_STATUS_CALIBRATING = 1,
        QL_CALIBRATION_STATUS_NO_LEFT_DATA = 2,
        QL_CALIBRATION_STATUS_NO_RIGHT_DATA = 3,
        QL_CALIBRATION_STATUS_NO_DATA = 4
    }

    /// <summary>
    /// targetId is carried alongside the x, y position so each target position can be matched to
    /// its id.
    /// </summary>
    public struct QLCalibrationTarget
    {
        public int targetId;
        public float x;
        public float y;
    }

    /// <summary>
    /// The values passed are 0, 1 and 2, not the point counts that appear in the member names.
    /// </summary>
    public enum QLCalibrationType
    {
        QL_CALIBRATION_TYPE_5 = 0,
        QL_CALIBRATION_TYPE_9 = 1,
        QL_CALIBRATION_TYPE_16 = 2
    }

    public enum QLDeviceBandwidthMode
    {
        QL_DEVICE_BANDWIDTH_MODE_AUTO = 0,
        QL_DEVICE_BANDWIDTH_MODE_MANUAL = 1
    }

    public enum QLDeviceEyesToUse
    {
        QL_DEVICE_EYES_TO_USE_LEFT = 0,
        QL_DEVICE_EYES_TO_USE_RIGHT = 1,
        QL_DEVICE_EYES_TO_USE_LEFT_OR_RIGHT = 2,
        QL_DEVICE_EYES_TO_USE_LEFT_AND_RIGHT = 3
    }

    public enum QLDeviceGainMode
    {
        QL_DEVICE_GAIN_MODE_AUTO = 0,
        QL_DEVICE_GAIN_MODE_MANUAL = 1
    }

    public enum QLDeviceGazePointFilterMode
    {
        QL_DEVICE_GAZE_POINT_FILTER_NONE = 0,
        QL_DEVICE_GAZE_POINT_FILTER_MEDIAN_FRAMES = 1,
        QL_DEVICE_GAZE_POINT_FILTER_MEDIAN_TIME = 2,
        QL_DEVICE_GAZE_POINT_FILTER_HEURISTIC_FRAMES = 3,
        QL_DEVICE_GAZE_POINT_FILTER_HEURISTIC_TIME = 4,
        QL_DEVICE_GAZE_POINT_FILTER_WEIGHTED_PREVIOUS_FRAME = 5
    }

    public enum QLDeviceIRLightMode
    {
        QL_DEVICE_IR_LIGHT_MODE_OFF = 0,
        QL_DEVICE_IR_LIGHT_MODE_AUTO = 1
    }

    /// <summary>
    /// Both strings are marshalled as fixed inline buffers of 128 characters, so the struct has a
    /// fixed size and longer text is cut off.
    /// </summary>
    public struct QLDeviceInfo
    {
        public int sensorWidth;
        public int sensorHeight;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string serialNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string modelName;
    }

    /// <summary>
    /// Values rise from 0 for unavailable to 3 for started, and those numbers are what the native
    /// side exchanges.
    /// </summary>
    public enum QLDeviceStatus
    {
        QL_DEVICE_STATUS_UNAVAILABLE = 0,
        QL_DEVICE_STATUS_STOPPED = 1,
        QL_DEVICE_STATUS_INITIALIZED = 2,
        QL_DEVICE_STATUS_STARTED = 3
    }
}
