/*
 * Declares the callback signatures and status enums for a native tracker library. Each delegate is
 * marked Cdecl so its function pointer uses the native calling convention. Every bool that crosses
 * the boundary is marshalled as a single byte (U1). The enums carry explicit values that must
 * match the numbers used on the native side.
 */
using System;
using System.Runtime.InteropServices;

namespace IrisbondAPI
{
    /// <summary>
    /// data is a raw unmanaged pointer whose shape is described only by rows, cols and channels.
    /// timestamp is a C# long, which is 64 bits.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void IMAGE_CALLBACK(IntPtr data, int rows, int cols, int channels, long timestamp);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void BUTTON_CALLBACK();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void DWELL_CALLBACK(int mouseX, int mouseY, int screenWidth, int screenHeight);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void BLINK_CALLBACK(int x, int y, int screenWidth, int screenHeight);
    /// <summary>
    /// The returned bool is read by native code as one byte, so true is sent as 1 and false as 0.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)][return: MarshalAs(UnmanagedType.U1)] public delegate bool CALIBRATION_POINT_ERROR_CALLBACK();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void CALIBRATION_CANCELLED_CALLBACK();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void CALIBRATION_RESULTS_CALLBACK(double leftPrecisionError, double leftAccuracyError, double rightPrecisionError, double rightAccuracyError, double combinedPrecisionError, double combinedAccuracyError, [MarshalAs(UnmanagedType.U1)] bool cancelled);
    /// <summary>
    /// The arrays arrive as raw IntPtr values rather than managed arrays, and nPoints is the count
    /// that comes with them. Reading them needs explicit marshalling, such as Marshal.Copy.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void CALIBRATION_RESULTS_POINTS_CALLBACK(int nPoints, IntPtr xCoords, IntPtr yCoords, IntPtr leftErrorsPx, IntPtr rightErrorsPx, IntPtr combinedErrorsPx, IntPtr leftErrorsNorm, IntPtr rightErrorsNorm, IntPtr combinedErrorsNorm);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] public delegate void CALIBRATION_TARGET_CALLBACK(double pointX, double pointY, int screenWidth, int screenHeight, [MarshalAs(UnmanagedType.U1)] bool fixated);

    public enum VIDEO_RESOLUTION
    {
        VERY_HIGH = 0,
        HIGH = 1,
        MEDIUM = 2,
        LOW = 3,
        VERY_LOW = 4,
    }

    public enum POSITIONING_LED_BEHAVIOUR
    {
        ALWAYS_OFF = 0,
        ALWAYS_ON = 1,
        TURN_ON_WHEN_DETECTION = 2,
    }

    public enum CONSUMPTION_MODE
    {
        CONSUMPTION_LOW = 0,
        CONSUMPTION_NORMAL = 1,
    }

    public enum CONTROLLING_EYE
    {
        CONTROL_LEFT = 0,
        CONTROL_RIGHT = 1,
        CONTROL_ANY = 2,
        CONTROL_BOTH_ALWAYS = 3,
    }

    public enum CALIBRATION_STATUS
    {
        CALIBRATION_TIMEOUT = 0,
        CALIBRATION_ENDED_ALT_F4 = 1,
        CALIBRATION_ENDED_ESCAPE = 2,
        CALIBRATION_FINISHED = 3,
        CALIBRATION_CANCELLED = 4,
        CALIBRATION_FAILED_NO_CAMERA = 5,
    }

    /// <summary>
    /// START_OK is 0 and every failure reason is non-zero, so comparing with 0 separates success
    /// from failure.
    /// </summary>
    public enum START_STATUS
    {
        START_OK = 0,
        NO_CAMERA = 1,
        CAMERA_IN_USE = 2,
        CAMERA_ERROR = 3,
        QT_GUI_ERROR = 4,
        INVALID_LICENSE = 5,
        INVALID_LICENSE_NO_INTERNET = 6,
        HIRU_NEEDS_UPDATE = 7,
    }

    public enum TRACKER_CONNECTION_STATE
    {
        /// <summary>
        /// The only negative state, below every connection result.
        /// </summary>
        TRACKER_NOT_DETECTED = -1,
        SUCCESS = 0,
        TCP_ERROR = 1,
        UDP_ERROR = 2,
        BOTH_ERROR = 3,
        /// <summary>
        /// An alias of SUCCESS: both are 0, so comparisons treat them as equal and converting 0 to
        /// text may give either name.
        /// </summary>
        TRACKER_CONNECTED = SUCCESS,
    }
}
