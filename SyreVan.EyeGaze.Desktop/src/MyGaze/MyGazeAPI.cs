/*
 * Mirrors a native eye tracking library's enums and structs so their values can be marshalled
 * between managed and native memory. Every struct uses sequential layout with 8-byte packing and
 * ANSI strings, so field order and field sizes fix each native offset, and moving or retyping one
 * field shifts every field after it. Nested structs such as EyeDataStruct and EyePositionStruct
 * are embedded by value, so their sizes add directly to SampleStruct, SampleStruct32 and
 * TrackingStatusStruct. Enum members carry explicit numbers, and ETDevice sits inside
 * SystemInfoStruct, so its number is read straight from native memory.
 */
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.MyGaze;

#region Enums

/// <summary>
/// Only one member is defined; an int read into iV_ETDevice that is not 2 still marshals and shows
/// up as an unnamed enum value rather than an error.
/// </summary>
public enum ETDevice
{
    myGaze = 2
}

public enum GeometryType
{
    myGazeGeometry = 1
}

public enum TrackingEye
{
    ET_PARAM_EYE_LEFT = 0,
    ET_PARAM_EYE_RIGHT = 1,
    ET_PARAM_EYE_BOTH = 2
}

public enum CalibrationStatusEnum
{
    unknownCalibrationStatus = 0,
    noCalibration = 1,
    validCalibration = 2,
    performingCalibration = 3
}

/// <summary>
/// Values start at 16, so default(TrackingOption), which is 0, matches no member and cannot stand
/// in for a real option.
/// </summary>
public enum TrackingOption
{
    ET_PARAM_MONOCULAR = 16,
    ET_PARAM_SMARTBINOCULAR = 17,
    ET_PARAM_BINOCULAR = 18,
    ET_PARAM_SMARTMONOCULAR = 19
}

/// <summary>
/// Success is 1, not 0, so a zero result or default(MyGazeReturnCode) is not success; RET_ codes
/// below 100 report status, and ERR_ codes start at 100.
/// </summary>
public enum MyGazeReturnCode
{
    RET_SUCCESS = 1,
    RET_DATA_INVALID = 2,
    RET_CALIBRATION_ABORTED = 3,
    RET_SERVER_IS_RUNNING = 4,
    RET_CALIBRATION_NOT_IN_PROGRESS = 5,
    RET_WINDOW_IS_OPEN = 11,
    RET_WINDOW_IS_CLOSED = 12,
    ERR_CONNECTION_REFUSED = 100,
    ERR_CONNECTION_NOT_ESTABLISHED = 101,
    ERR_CALIBRATION_NOT_AVAILABLE = 102,
    ERR_CALIBRATION_NOT_VALIDATED = 103,
    ERR_SERVER_NOT_RUNNING = 104,
    ERR_SERVER_NOT_RESPONDING = 105,
    ERR_PARAMETER_INVALID = 112,
    ERR_PARAMETER_CALIBRATION_INVALID = 113,
    ERR_CALIBRATION_TIMEOUT = 114,
    ERR_TRACKING_NOT_STABLE = 115,
    ERR_SOCKET_CREATE = 121,
    ERR_SOCKET_CONNECT = 122,
    ERR_SOCKET_BIND = 123,
    ERR_SOCKET_DELETE = 124,
    ERR_SERVER_NO_RESPONSE = 131,
    ERR_SERVER_VERSION_INVALID = 132,
    ERR_SERVER_VERSION_UNKNOWN = 133,
    ERR_FILE_ACCESS = 171,
    ERR_SOCKET_ERROR = 181,
    ERR_SERVER_NOT_READY = 194,
    ERR_SERVER_NOT_FOUND = 201,
    ERR_SERVER_PATH_NOT_FOUND = 202,
    ERR_SERVER_ACCESS_DENIED = 203,
    ERR_SERVER_ACCESS_INCOMPLETE = 204,
    ERR_SERVER_OUT_OF_MEMORY = 205,
    ERR_MULTIPLE_DEVICES = 206,
    ERR_DEVICE_NOT_FOUND = 211,
    ERR_DEVICE_UNKNOWN = 212,
    ERR_DEVICE_CONNECTED_TO_WRONG_PORT = 213,
    ERR_UNKNOWN = 215,
    ERR_FEATURE_NOT_LICENSED = 250,
    ERR_LICENSE_EXPIRED = 251,
    ERR_DEPRECATED_FUNCTION = 300,
    ERR_INITIALIZATION = 400,
}

/// <summary>
/// Here 0 means the point was used, so a zero-initialised usageStatus reads as used.
/// </summary>
public enum CalibrationPointUsageStatusEnum
{
    calibrationPointUsed = 0,
    calibrationPointUnused = 1,
    calibrationPointUnusedBecauseOfTimeout = 2,
    calibrationPointUnusedBecauseOfBadQuality = 3,
    calibrationPointIgnored = 4
}

#endregion

#region Structs

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct SystemInfoStruct
{
    public int samplerate;
    public int iV_MajorVersion;
    public int iV_MinorVersion;
    public int iV_Buildnumber;
    public int API_MajorVersion;
    public int API_MinorVersion;
    public int API_Buildnumber;
    public ETDevice iV_ETDevice;
}

/// <summary>
/// setupName is an inline 256-character ANSI buffer, so a longer string is cut short when
/// marshalled; reserved2 is copied inline and is expected to hold exactly three ints.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct GeometryStruct
{
    public GeometryType geometryType;
    public int reserved1;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string setupName;

    public int stimX;
    public int stimY;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public int[] reserved2;

    public int inclAngle;
    public int stimDistHeight;
    public int stimDistDepth;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct MonitorAttachedGeometryStruct
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string setupName;

    public int stimX;
    public int stimY;
    public int redStimDistHeight;
    public int redStimDistDepth;
    public int redInclAngle;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct CalibrationStruct
{
    public int method;
    public int visualization;
    public int displayDevice;
    public int speed;
    public int autoAccept;
    public int foregroundBrightness;
    public int backgroundBrightness;
    public int targetShape;
    public int targetSize;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string targetFilename;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct TrackingStatusStruct
{
    public long timestamp;
    public EyePositionStruct leftEye;
    public EyePositionStruct rightEye;
    public EyePositionStruct total;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct SampleStruct
{
    public long timestamp;
    public EyeDataStruct leftEye;
    public EyeDataStruct rightEye;
}

/// <summary>
/// Unlike SampleStruct, the timestamp is a double and a trailing int follows, which Pack 8 pads so
/// the size stays a multiple of 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct SampleStruct32
{
    public double timestamp;
    public EyeDataStruct leftEye;
    public EyeDataStruct rightEye;
    public int planeNumber;
}

/// <summary>
/// With CharSet.Ansi each char field marshals as one byte, so after 40 bytes of doubles the two
/// chars take offsets 40 and 41 and padding brings the size to 48.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct EventStruct32
{
    public double startTime;
    public double endTime;
    public double duration;
    public double positionX;
    public double positionY;
    public char eventType;
    public char eye;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct EyeDataStruct
{
    public double gazeX;
    public double gazeY;
    public double diam;
    public double eyePositionX;
    public double eyePositionY;
    public double eyePositionZ;
}

/// <summary>
/// With Pack 8, four padding bytes follow validity so relativePositionX starts at offset 8, giving
/// a 56-byte struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct EyePositionStruct
{
    public int validity;
    public double relativePositionX;
    public double relativePositionY;
    public double relativePositionZ;
    public double positionRatingX;
    public double positionRatingY;
    public double positionRatingZ;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct AccuracyStruct
{
    public double deviationLX;
    public double deviationLY;
    public double deviationRX;
    public double deviationRY;
}

/// <summary>
/// Has no access modifier, so unlike its neighbours it is internal.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
struct CalibrationPointStruct
{
    public int number;
    public int positionX;
    public int positionY;
}

/// <summary>
/// Offsets trace as number 0, positionX 4, positionY 8, four padding bytes, the four doubles at 16
/// to 47, usageStatus at 48, four more padding bytes, and qualityIndex at 56, for 64 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct CalibrationPointQualityStruct
{
    public int number;
    public int positionX;
    public int positionY;
    public double correctedPorX;
    public double correctedPorY;
    public double standardDeviationX;
    public double standardDeviationY;
    public CalibrationPointUsageStatusEnum usageStatus;
    public double qualityIndex;
}

/// <summary>
/// imageBuffer is pointer-sized, so it starts at offset 16 after padding in a 64-bit process and at
/// 12 in a 32-bit one.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct ImageStruct
{
    public int imageHeight;
    public int imageWidth;
    public int imageSize;
    public nint imageBuffer;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct GazeChannelQualityStruct
{
    public double gazeChannelQualityLeft;
    public double gazeChannelQualityRight;
    public double gazeChannelQualityBinocular;
}

[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public struct DateStruct
{
    public int day;
    public int month;
    public int year;
}

#endregion
