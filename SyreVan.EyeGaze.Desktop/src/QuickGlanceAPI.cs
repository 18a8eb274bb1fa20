/*
 * Declares enums, sequentially laid out structs and setting-key strings matching a native eye
 * tracker API's types for marshalling. The structs use 8-byte packing, and every bool is marked I1
 * so it occupies one byte rather than the four-byte Win32 BOOL used by default. Pointer-sized
 * fields, alone or in nint arrays, make several layouts change size with process bitness. Image
 * and frame data come in 32 and 64 variants that wrap the same inner struct and differ only in the
 * length of a trailing Reserved int array, and composite structs nest smaller ones by value.
 */
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop;

#region Enums

public enum QLEyeType
{
    QL_EYE_TYPE_LEFT = 0,
    QL_EYE_TYPE_RIGHT = 1
}

/// <summary>
/// Values 0 to 7; each filtered eye-status mode sits right after its unfiltered counterpart.
/// </summary>
public enum QLIndicatorMode
{
    QL_INDICATOR_MODE_OFF = 0,
    QL_INDICATOR_MODE_ON = 1,
    QL_INDICATOR_MODE_LEFT_EYE_STATUS = 2,
    QL_INDICATOR_MODE_RIGHT_EYE_STATUS = 3,
    QL_INDICATOR_MODE_LEFT_EYE_STATUS_FILTERED = 4,
    QL_INDICATOR_MODE_RIGHT_EYE_STATUS_FILTERED = 5,
    QL_INDICATOR_MODE_CALIB = 6,
    QL_INDICATOR_MODE_TRAKING = 7
}

public enum QLIndicatorType
{
    QL_INDICATOR_TYPE_LEFT = 0,
    QL_INDICATOR_TYPE_RIGHT = 1
}

public enum QLSettingType
{
    QL_SETTING_TYPE_INT = 0,
    QL_SETTING_TYPE_INT8 = 1,
    QL_SETTING_TYPE_INT16 = 2,
    QL_SETTING_TYPE_INT32 = 3,
    QL_SETTING_TYPE_INT64 = 4,
    QL_SETTING_TYPE_UINT = 5,
    QL_SETTING_TYPE_UINT8 = 6,
    QL_SETTING_TYPE_UINT16 = 7,
    QL_SETTING_TYPE_UINT32 = 8,
    QL_SETTING_TYPE_UINT64 = 9,
    QL_SETTING_TYPE_FLOAT = 10,
    QL_SETTING_TYPE_DOUBLE = 11,
    QL_SETTING_TYPE_BOOL = 12,
    QL_SETTING_TYPE_STRING = 13,
    QL_SETTING_TYPE_VOID_POINTER = 14
}

#endregion

#region Structs

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLXYPairFloat
{
    public float x;
    public float y;
}

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLXYPairDouble
{
    public double x;
    public double y;
}

/// <summary>
/// Origin plus width and height, not two corner points.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLRectInt
{
    public int x;
    public int y;
    public int width;
    public int height;
}

/// <summary>
/// Trace on 64-bit: Found at 0, Calibrated at 1, two padding bytes, PupilDiameter at 4, the four
/// float pairs from 8 to 39, and Reserved from 40, where 16 pointer-sized entries take 128 bytes
/// (64 in a 32-bit process).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLEyeData
{
    [MarshalAs(UnmanagedType.I1)]
    public bool Found;
    [MarshalAs(UnmanagedType.I1)]
    public bool Calibrated;
    public float PupilDiameter;
    public QLXYPairFloat Pupil;
    public QLXYPairFloat Glint0;
    public QLXYPairFloat Glint1;
    public QLXYPairFloat GazePoint;
    /// <summary>
    /// ByValArray copies exactly 16 entries inline, so the array needs that length when the struct
    /// is marshalled to native memory.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public nint[] Reserved;
}

/// <summary>
/// On 64-bit the pointer takes 0 to 7, Width and Height sit at 8 and 12, Timestamp at 16, Gain and
/// FrameNumber at 24 and 28, and ROI at 32 to 47.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLImageData
{
    public nint PixelData;
    public int Width;
    public int Height;
    public double Timestamp;
    public int Gain;
    public int FrameNumber;
    public QLRectInt ROI;
}

/// <summary>
/// The 12 reserved ints add 48 bytes after the wrapped image data.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLImageData32
{
    public QLImageData Value;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public int[] Reserved;
}

/// <summary>
/// Same shape as QLImageData32 but with 28 reserved ints, or 112 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLImageData64
{
    public QLImageData Value;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
    public int[] Reserved;
}

/// <summary>
/// Valid is one byte, so three padding bytes follow it and x starts at offset 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLWeightedGazePoint
{
    [MarshalAs(UnmanagedType.I1)]
    public bool Valid;
    public float x;
    public float y;
    public float LeftWeight;
    public float RightWeight;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public nint[] Reserved;
}

/// <summary>
/// Two full QLEyeData values come first, so this struct's size also depends on pointer size through
/// their Reserved arrays.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLFrameData
{
    public QLEyeData LeftEye;
    public QLEyeData RightEye;
    public QLWeightedGazePoint WeightedGazePoint;
    public float Focus;
    public float Distance;
    public int Bandwidth;
    public int DeviceId;
}

/// <summary>
/// Image data comes before the frame values here, followed by 14 reserved ints.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLFrameData32
{
    public QLImageData32 ImageData;
    public QLFrameData Value;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
    public int[] Reserved;
}

/// <summary>
/// Same order as QLFrameData32, with the 64 image variant and 30 reserved ints.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public struct QLFrameData64
{
    public QLImageData64 ImageData;
    public QLFrameData Value;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public int[] Reserved;
}

#endregion

/// <summary>
/// The class is public but each key is internal, so code in other assemblies sees none of them.
/// </summary>
public static class SettingsConsts
{

    #region Keys

    // Device Settings
    internal const string QL_SETTING_DEVICE_BANDWIDTH_MODE = "DeviceBandwidthMode";
    internal const string QL_SETTING_DEVICE_BANDWIDTH_PERCENT_FULL = "DeviceBandwidthPercentFull";
    internal const string QL_SETTING_DEVICE_BANDWIDTH_PERCENT_TRACKING = "DeviceBandwidthPercentTracking";
    internal const string QL_SETTING_DEVICE_BINNING = "DeviceBinning";
    internal const string QL_SETTING_DEVICE_CALIBRATE_ENABLED = "DeviceCalibrateEnabled";
    internal const string QL_SETTING_DEVICE_DISTANCE = "DeviceDistance";
    internal const string QL_SETTING_DEVICE_EXPOSURE = "DeviceExposure";
    internal const string QL_SETTING_DEVICE_FLIP_X = "DeviceFlipX";
    internal const string QL_SETTING_DEVICE_FLIP_Y = "DeviceFlipY";
    internal const string QL_SETTING_DEVICE_GAIN_MODE = "DeviceGainMode";
    internal const string QL_SETTING_DEVICE_GAIN_VALUE = "DeviceGainValue";
    internal const string QL_SETTING_DEVICE_GAZE_POINT_FILTER_MODE = "DeviceGazePointFilterMode";
    internal const string QL_SETTING_DEVICE_GAZE_POINT_FILTER_VALUE = "DeviceGazePointFilterValue";
    internal const string QL_SETTING_DEVICE_IMAGE_PROCESSING_ENABLED = "DeviceImageProcessingEnabled";
    /// <summary>
    /// The string value ends in EyesToUse, not in the EYES_TO_FIND wording of the constant name.
    /// </summary>
    internal const string QL_SETTING_DEVICE_IMAGE_PROCESSING_EYES_TO_FIND = "DeviceImageProcessingEyesToUse";
    internal const string QL_SETTING_DEVICE_IMAGE_PROCESSING_EYE_RADIUS_LEFT = "DeviceImageProcessingEyeRadiusLeft";
    internal const string QL_SETTING_DEVICE_IMAGE_PROCESSING_EYE_RADIUS_RIGHT = "DeviceImageProcessingEyeRadiusRight";
    internal const string QL_SETTING_DEVICE_INTERPOLATE_ENABLED = "DeviceInterpolateEnabled";
    internal const string QL_SETTING_DEVICE_IR_LIGHT_MODE = "DeviceIRLightMode";
    internal const string QL_SETTING_DEVICE_LENS_FOCAL_LENGTH = "DeviceLensFocalLength";
    internal const string QL_SETTING_DEVICE_ROI_MOVE_THRESHOLD_PERCENT_X = "DeviceRoiMoveThresholdPercentX";
    internal const string QL_SETTING_DEVICE_ROI_MOVE_THRESHOLD_PERCENT_Y = "DeviceRoiMoveThresholdPercentY";
    internal const string QL_SETTING_DEVICE_ROI_SIZE_PERCENT_X = "DeviceRoiSizePercentX";
    internal const string QL_SETTING_DEVICE_ROI_SIZE_PERCENT_Y = "DeviceRoiSizePercentY";
    internal const string QL_SETTING_DEVICE_DOWNSAMPLE_SCALE_FACTOR = "DeviceDownsampleScaleFactor";
    internal const string QL_SETTING_DEVICE_EYE_POSITION_DATA_SOURCE = "DeviceEyePositionDataSource";
    internal const string QL_SETTING_DEVICE_DISTANCE_FILTER_VALUE = "DeviceDistanceFilterValue";

    // Default Settings
    internal const string QL_SETTING_DEFAULT_DEVICE_LENS_FOCAL_LENGTH = "DefaultDeviceLensFocalLength";
    internal const string QL_SETTING_DEFAULT_DEVICE_DISTANCE = "DefaultDeviceDistance";
    internal const string QL_SETTING_DEFAULT_VALID = "DefaultValid";

    // System Settings
    internal const string QL_SETTING_SYSTEM_CALIBRATION_MARGIN_LEFT = "SystemCalibrationMarginLeft";
    internal const string QL_SETTING_SYSTEM_CALIBRATION_MARGIN_RIGHT = "SystemCalibrationMarginRight";
    internal const string QL_SETTING_SYSTEM_CALIBRATION_MARGIN_TOP = "SystemCalibrationMarginTop";
    internal const string QL_SETTING_SYSTEM_CALIBRATION_MARGIN_BOTTOM = "SystemCalibrationMarginBottom";

    #endregion

}
