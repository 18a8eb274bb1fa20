using System.Runtime.InteropServices;
using Util = SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.LC;

// Defines the LC API parameters
internal static class LCConsts
{
    internal const int MAX_EYE_OUTPUTS = 3;
    internal const int MAX_RES_CAL_POINTS = 13;
    internal const int BUFFER_LENGTH = 60;
}

// LC error codes
internal enum LCError
{
    // No error has occurred
    NO_ERROR = 0,

    // General initialization error codes
    UNABLE_TO_COMMUNICATE_WITH_THE_CAMERA = 9001,
    VIDEO_NODELIST_FAILED = 9002,
    NOT_ENOUGH_CAMERA_SYSTEMS = 9003,
    VIDEO_CONNECT_FAILED = 9004,
    VIDEO_ALLOCATION_FAILED = 9005,
    VIDEO_SETUP_FAILED = 9006,
    VIDEO_SHUTDOWN_FAILED = 9007,
    MULTI_CAMERA_ERROR_CHECK = 9008,
    VIDEO_SETUP_FAILED_2 = 9009,
    VIDEO_SETUP_FAILED_3 = 9010,
    VIDEO_SETUP_FAILED_4 = 9011,
    VIDEO_SETUP_FAILED_5 = 9012,
    VIDEO_SETUP_FAILED_6 = 9013,
    VIDEO_SETUP_FAILED_7 = 9014,
    VIDEO_SETUP_FAILED_8 = 9015,
    VIDEO_SETUP_FAILED_9 = 9016,
    VIDEO_SETUP_FAILED_10 = 9017,
    VIDEO_SETUP_FAILED_11 = 9018,
    VIDEO_SETUP_FAILED_12 = 9019,
    VIDEO_SETUP_FAILED_13 = 9020,
    VIDEO_SETUP_FAILED_14 = 9021,
    VIDEO_SETUP_FAILED_15 = 9022,
    VIDEO_SETUP_FAILED_16 = 9023,
    EYEGAZE_ALREADY_RUNNING = 9101,
    TRACKING_TERMINATED = 9102,
    MEMORY_ALLOCATION_FAILED = 9103,
    COMMUNICATION_INITIALIZATION_FAILED = 9104,
    ERROR_INITIALIZING_TIMER = 9105,

    // Non-fatal error codes - still allow the EyeGaze system to continue
    INITIALIZATION_FAILED = 9202,
    CALIBRATION_DATA_MISSING = 9203,
    COMM_CLOSE_FAILED = 9204,
    COMM_OPEN_FAILED = 9205,
    LENS_INITIALIZATION_FAILED = 9206,
    NO_HID = 9207,
    SEND_OUT_REPORT_FAILED = 9208,
    GET_IN_REPORT_FAILED = 9209,
    INVALID_FLASH_READ_PAGE = 9210,
    READ_FLASH_1_FAILED = 9211,
    READ_FLASH_2_FAILED = 9212,
    READ_FLASH_3_FAILED = 9213,
    INVALID_FLASH_WRITE_PAGE = 9214,
    WRITE_FLASH_1_FAILED = 9215,
    WRITE_FLASH_2_FAILED = 9216,
    WRITE_FLASH_3_FAILED = 9217,
    NO_POSITION_MESSAGE_RCVD = 9218,
    INVALID_MASTER_CALIBRATION = 9220,
    READ_EFCAMDAT_FAILED = 9221,
    READ_EFCALDAT_FAILED = 9222,
    READ_EFWFCDAT_FAILED = 9223,
    ERROR_POSITIONING_GIMBAL_FACEFINDER = 9224,

    G6_CREATION_FAILED = 9301,
    CANNOT_CREATE_FACEPOSITION2_OBJECT = 9302,
    LICENSE_MISSING = 9303,
    CANNOT_CREATE_VIDEOCAPTURE_OBJECT = 9304
}

#region Enums

internal enum LCCommType
{
    EG_COMM_TYPE_LOCAL = 0, // Single PC solution
    EG_COMM_TYPE_SOCKET = 1 // TCP/IP, multi-view solution
}

internal enum LCMessage
{
    EG_MESSAGE_TYPE_GAZEINFO, // Server requests gaze data
    EG_MESSAGE_TYPE_MOUSEPOSITION, // Server requests mouse position
    EG_MESSAGE_TYPE_MOUSEBUTTON, // Server requests check for mouse button
    EG_MESSAGE_TYPE_KEYBD_COMMAND, // Server requests check for selected keyboard commands
    EG_MESSAGE_TYPE_MOUSERELATIVE, // Server requests mouse relative motion
    EG_MESSAGE_TYPE_VERGENCE, // Server requests binocular parameters

    EG_MESSAGE_TYPE_IMAGEDATA = 81, // Server provides image data block for the current time

    EG_MESSAGE_TYPE_CALIBRATE = 10, // Server requests EyeGaze calibration communication

    // Workstation version query messages
    EG_MESSAGE_TYPE_WORKSTATION_QUERY, // high-level information about workstation
    EG_MESSAGE_TYPE_WORKSTATION_QUERY_2 = 26, // commun module version and actvity, EG dll version, O.S. Video driver, IP Address
    EG_MESSAGE_TYPE_WORKSTATION_RESPONSE = 12, // Response to time_stamp telling EGS what time it thinks it is now

    // Graphic display messages
    EG_MESSAGE_TYPE_CLEAR_SCREEN, // Server requests clear screen
    EG_MESSAGE_TYPE_SET_COLOR, // Server provides color translate table
    EG_MESSAGE_TYPE_SET_DIAMETER, // Server provides diameter of circles to be drawn
    EG_MESSAGE_TYPE_DRAW_CIRCLE, // Server requests circle to be drawn
    EG_MESSAGE_TYPE_DRAW_CROSS, // Server requests cross to be drawn

    // Prompting display message
    EG_MESSAGE_TYPE_DISPLAYTEXT, // Server asks to display a text message

    // Calibration status display messages
    EG_MESSAGE_TYPE_CALIBRATION_COMPLETE, // Server indicates end of calibration
    EG_MESSAGE_TYPE_CALIBRATION_ABORTED, // Server indicates that calibration aborted from Viewpoint

    // Tracking and voice status
    EG_MESSAGE_TYPE_TRACKING_ACTIVE = 22, // Server sends whenever state of "Tracking Active/Inactive" changes
    EG_MESSAGE_TYPE_TRACKING_INACTIVE, // Server sends whenever state of "Tracking Active/Inactive" changes
    EG_MESSAGE_TYPE_VOICE_ACTIVE, // Server sends whenever state of "Voice Active/Inactive" changes
    EG_MESSAGE_TYPE_VOICE_INACTIVE, // Server sends whenever state of "Voice Active/Inactive" changes

    // Reporting capability messages
    EG_MESSAGE_TYPE_BEGIN_SENDING_DATA = 30, // Server starts reporting gaze data
    EG_MESSAGE_TYPE_STOP_SENDING_DATA, // Server stops reporting gaze data
    EG_MESSAGE_TYPE_CLOSE_AND_RECYCLE, // Server closes file, clears tracker and begins a new recording

    // Messages for saving eye tracking gaze data into an ASCII file
    EG_MESSAGE_TYPE_FILE_OPEN, // Opens an output file of the type specified in the open message
    EG_MESSAGE_TYPE_FILE_WRITE_HEADER, // Writes header information to the current output file
    EG_MESSAGE_TYPE_FILE_APPENDTEXT, // Appends text to the current output file
    EG_MESSAGE_TYPE_FILE_START_RECORDING, // Starts a new recording session, appending data to current data
    EG_MESSAGE_TYPE_FILE_STOP_RECORDING, // Stops writing data to current data file
    EG_MESSAGE_TYPE_FILE_MARK_EVENT, // Marks an event in gaze data being written to current data file
    EG_MESSAGE_TYPE_FILE_CLOSE, // Closes the current output data file

    EG_MESSAGE_TYPE_CALIBRATE_ABORT = 21, // Server indicates that calibration is aborted from API side

    EG_MESSAGE_TYPE_BEGIN_SENDING_VERGENCE = 40, // Server starts reporting vergence angle data
    EG_MESSAGE_TYPE_STOP_SENDING_VERGENCE, // Server stops reporting vergence angle data

    EG_MESSAGE_TYPE_READ_CALIBRATION // Server asks EyeFrame for cal results
}

internal enum LCCalibrationDisability
{
    EG_CALIBRATE_DISABILITY_APP = 0, // The application is calibrating
    EG_CALIBRATE_NONDISABILITY_APP = 1 // The application is not calibrating
}

internal enum LCCalibrationKey
{
    CAL_KEY_COMMAND_ESCAPE = 0, // Key commands used during calibration
    CAL_KEY_COMMAND_RESTART, // Key commands used during calibration
    CAL_KEY_COMMAND_SKIP, // Key commands used during calibration
    CAL_KEY_COMMAND_ACCEPT, // Key commands used during calibration
    CAL_KEY_COMMAND_RETRIEVE, // Key commands used during calibration
    CAL_KEY_COMMAND_SPACE, // Key commands used during calibration
}

internal enum LCEvent
{
    EG_EVENT_NONE = 0, // used for processing eye gaze events
    EG_EVENT_MOUSEPOSITION, // used for processing eye gaze events
    EG_EVENT_MOUSERELATIVE, // used for processing eye gaze events
    EG_EVENT_MOUSEBUTTON, // used for processing eye gaze events
    EG_EVENT_KEYBOARD_COMMAND, // used for processing eye gaze events
    EG_EVENT_UPDATE_EYE_IMAGE, // used for processing eye gaze events
    EG_EVENT_TRACKING_ACTIVE, // used for processing eye gaze events
    EG_EVENT_TRACKING_INACTIVE, // used for processing eye gaze events
    EG_EVENT_VOICE_ACTIVE, // used for processing eye gaze events
    EG_EVENT_VOICE_INACTIVE // used for processing eye gaze events
}

#endregion

#region Structs

[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct StEgCalParms
{
    public int iNumCalPoints; // The number of calibration points
    public int iCalFixationTimeCounts; // Minimum fixation duration during calibration
    public float fMaxEyeMotion; // shift in corneal center and pupil center points that causes eye tracking to turn off
    public float fMaxCalPointErrorIn; // Maximum inverse error for a calibration point
    public float fMaxCalRmsErrorIn; // Maximum average RMS inverse error allowed for a valid calibration
    public int iCalCurDia; // Initial target diameter during the calibration procedure
    public float fDiGlPuMaxCamera; // Diff between glint and pupil center for max camera resolution
    public float fDjGlPuMaxCamera; // Diff between glint and pupil center for max camera resolution
    public float fPrevCalAvoidPix; // Pix dimension of optics square to avoid inside at gaze points
    public int iMaxCalRetries; // maximum number of times to try the calibration
    public int iCalPointPauseCounts;
    public int iDisplayTimeCounts; // Number of CPU time counts to display accuracy test results

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = LCConsts.MAX_RES_CAL_POINTS)]
    public float[] afXCalPos; // x-positions of calibration points in [0 1] range

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = LCConsts.MAX_RES_CAL_POINTS)]
    public float[] afYCalPos; // y-positions of calibration points in (0 1] range

    [MarshalAs(UnmanagedType.Bool)]
    public bool bDisplayAccuracy; // T = display accuracy results at end of calibration test mode
    public int iMissedTracksAllowed; // Ignore calibration if no. of consecutive missed tracks > this value

    [MarshalAs(UnmanagedType.Bool)]
    public bool bAnimatedCalPoints; // T = use animation instead of time counts

    public int iSelectedAnimation; // index of which animation to use
}

[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct StEgControl
{
    // Eyegaze data stored in a ring buffer
    public nint stEgDataPointer; // Self-referential pointer to struct EgData array

    public int iNDataSetsInRingBuffer; // No. of data sets in the ring buffer for the gaze data

    [MarshalAs(UnmanagedType.Bool)]
    public bool bTrackingActive; // T = tracking has begun, F = tracking stopped

    // Current settings iformation
    public int iScreenWidthPix; // Monitor size in pixels
    public int iScreenHeightPix; // Monitor size in pixels

    [MarshalAs(UnmanagedType.Bool)]
    public bool bEgCameraDisplayActive; // T = Camera image displayed

    public int iEyeImagesScreenPos; // 0 = upper left, 1 = upper right, 2 = lower right, 3 = lower left, else off

    // Communication between Eyegaze software and eyegaze application
    // iCommType = EG_COMM_TYPE_LOCAL for single PC solution
    // or   iCommType = EG_COMM_TYPE_SOCKET for a TCP/IP, multi-view solution
    public LCCommType iCommType;
    [MarshalAs(UnmanagedType.BStr)]
    public string pszCommName; // For socket communication specify the name or socket here

    // For multiple camera systems
    public int iVisionSelect; // T = Vision system to use in a multi-camera system

    // Statistics
    public int iNPointsAvailable; // Number of data points in the data ring buffer
    public int iNBufferOverflow; // Number of times the data ring buffer has overflowed
    public int iSamplePerSec; // Number of samples per second for the system

    // Calibration of pixels into millimeters
    public float fHorzPixPerMm;
    public float fVertPixPerMm;

    // Image data buffer for snap shot mode
    public nint pvEgVideoBufferAddress; // Image data buffer for snap shot mode

    // Handle for communication with the Eyegaze
    public nint hEyegaze;
}

[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct StEgData
{
    [MarshalAs(UnmanagedType.Bool)]
    public bool bGazeVectorFound; // T = gaze vector found
    public int iIGaze; // i,j coordinates of gaze vector from calibrated map
    public int iJGaze;
    public float fPupilRadiusMm; // Pupil radius in millimeters
    public float fXEyeballOffsetMm; // X,Y distance between the corneal center and pupil center
    public float fYEyeballOffsetMm;
    public float fFocusRangeImageTime; // Focus range based on pupil size, this image (Diopters)
    public float fFocusRangeOffsetMm; // Lateral distance from mean diameter parabola intersect
    public float fLensExtOffsetMm; // External voice coil lens (volts in 8 mm test tube system)

    [MarshalAs(UnmanagedType.U4)]
    public uint ulCameraFieldCount; // The odd or even field counter from the video camera, since the beginning of the clock.

    public double dGazeTimeSec;
    public double dAppMarkTimeSec;
    public int iAppMarkCount;
    public double dReportTimeSec;
}

[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct StEgData2
{
    [MarshalAs(UnmanagedType.Bool)]
    public bool bGazeVectorFound; // T = gaze vector found
    public int iIGaze; // i,j coordinates of gaze vector from calibrated map
    public int iJGaze;
    public float fPupilRadiusMm; // Pupil radius in millimeters, 0.0f if invalid
    public float fXEyeballOffsetMm; // X,Y distance between the corneal center and pupil center.  Distance is a vector from corneal center to pupil center, positive in X to the right, positive in Y toward the nose.  If the iris is not visible, these variables should be set to a default of 0.0f.  If the vector from corneal center to pupil is parallel to the optical axis, these variables should be set to 0.0f as the default.
    public float fYEyeballOffsetMm;
    public float fFocusRangeImageTime; // Focus range based on pupil size, this image (Diopters)
    public float fFocusRangeOffsetMm; // Lateral distance from mean diameter parabola intersect
    public float fLensExtOffsetMm; // External voice coil lens (volts in 8 mm test tube system)
    [MarshalAs(UnmanagedType.U4)]
    public uint ulCameraFieldCount; // The odd or even field counter from the video camera, since the beginning of the clock
    public double dGazeTimeSec; // Time in seconds since the epoch to send out image coordinates at time of video frame
    public double dAppMarkTimeSec; // Time in seconds since the epoch to tag an event with a slash, used for evaluating fingerspelling
    public int iAppMarkCount; // Number of times the application tagged events with '\' character
    public double dReportTimeSec; // Time in seconds since the epoch that report was generated
    public nint pvEgImageBufferAddress; // Image data buffer for snap shot mode

    // With EyeFrame 5.40, 5.50, or commText2 Modules, the following data is also available
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] afXCornCentWldMm; // Cornea center in millimeters in world camera coordinates

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] afYCornCentWldMm;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] afZCornCentWldMm;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] afXGazeVectWld; // Gaze vector (x,y,z) in world camera coordinates

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] afYGazeVectWld;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] afZGazeVectWld;

    [MarshalAs(UnmanagedType.Bool)]
    public bool bGazeVergenceFound; // Is the Estimated Gaze Vergence Angle valid

    public int iVis; // Current video field
    public float fTotDbeMm; // Corneal center to corneal center distance  Only available with dual cameras
    public float fGazeVergenceAngleRad; // Estimated Gaze Vergence angle in radians, could cause negative z values if less than -0.12
    public float fX3DGazePointWldMm; // Calculated Gaze Point in world camera coordinates in millimeters (not pixels)
    public float fY3DGazePointWldMm;
    public float fZ3DGazePointWldMm;
    public float fI3DGazePointPix; // Camera coordinate position in pixels, original i
    public float fJ3DGazePointPix; // Camera coordinate position in pixels, original j
    public float fK3DGazePointPix; // Camera coordinate position in pixels.  Same as cal table k value, or default (1,1,1) is uncalibrated.
}

[StructLayout(LayoutKind.Sequential, Pack = 8)]
internal struct StEyeImageInfo
{
    public nint prgbEyeImage;
    public Util.BITMAPINFO bmiEyeImage;
    public int iWidth;
    public int iHeight;
}

#endregion
