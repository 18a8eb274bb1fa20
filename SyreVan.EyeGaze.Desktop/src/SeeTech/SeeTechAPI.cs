/*
 * Declares the return codes, event flags and packed structs exchanged with a native eye tracker
 * library. Pack 1 leaves no padding, so each field starts right where the previous one ends, and
 * every bool is marked I1 to take one byte.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.SeeTech;

#region Enums

internal enum SeeTechReturnCode
{
    ERR_SUCCESS = 0,
    ERR_ERROR = 1,
    ERR_CALIB_NOT_VALID = 2,
    ERR_TIMEOUT = 3,
    ERR_OUT_OF_RANGE = 4,
    ERR_EYETRACKER_DISABLED = 5,
    ERR_NOT_CONNECTED = 6,
    ERR_DATASTRUCT_INVALID = 7,
    ERR_FUNCTION_NOT_ALLOWED = 8
}

/// <summary>
/// Powers of two that combine within the single EventFlags byte; a value of 5, for instance, means
/// EyeBlinkDetected plus GazePointValid.
/// </summary>
[Flags]
internal enum GazeDataFlag
{
    EyeBlinkDetected = 1,
    MouseClickOnMonitorDetected = 2,
    GazePointValid = 4,
    CalibrationActive = 8,
    PauseActive = 16
}

#endregion

#region Structs

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
internal struct SeeTechEyeData
{
    [MarshalAs(UnmanagedType.I1)]
    public bool bFound;
    public SeeTechPoint eyePosition;
    public double PupilRadius;
}

/// <summary>
/// Packed offsets: Focus 0, gazePoint 8, gazePointRaw 24, EventFlags 40, LeftEye 41 and RightEye 66
/// at 25 bytes each, framesMissed 91 and tickCount 95, for 99 bytes in total.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
internal struct SeeTechEyeGazeData
{
    public double Focus;
    public SeeTechPoint gazePoint;
    public SeeTechPoint gazePointRaw;
    public byte EventFlags;
    public SeeTechEyeData LeftEye;
    public SeeTechEyeData RightEye;
    public uint framesMissed;
    public uint tickCount;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
internal struct SeeTechPoint
{
    public double x;
    public double y;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
internal struct SeeTechRect
{
    public int x;
    public int y;
    public int cx;
    public int cy;
}

/// <summary>
/// The four one-byte bools fill offsets 0 to 3, so the ints begin at 4 and MonitorWindowRect at 28.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
internal struct SeeTechSettings
{
    [MarshalAs(UnmanagedType.I1)]
    public bool bLeftEyeEnabled;
    [MarshalAs(UnmanagedType.I1)]
    public bool bRightEyeEnabled;
    [MarshalAs(UnmanagedType.I1)]
    public bool bSelSymCamMon;
    [MarshalAs(UnmanagedType.I1)]
    public bool bErrorView;
    public int ErrorViewDelayTime;
    public int CursorSpeed;
    public int EyeBlinkTime;
    public int DistEyes;
    public int DistHead;
    public int CalibType;
    public SeeTechRect MonitorWindowRect;
}

#endregion
