/*
 * Structures that pair numeric data ids with their string names, plus the SEErrorId enum of
 * numbered server error codes. SEOutputData and SECANData_ each hold a string marshalled as an
 * ANSI char pointer, so they are not blittable and cross the native boundary only through the
 * marshaller. SEErrorId sorts its codes into numeric blocks, one per area: system, gaze
 * calibration, logging, profile, tracking, image source, recording, data stream, world model and
 * so on.
 */
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.SmartEye.API;

/// <summary>
/// The default sequential layout means the field order must match the native struct: an int id, a
/// string pointer, then SEType.
/// </summary>
public struct SEOutputData
{
    public int numericalDataId;
    /// <summary>
    /// This field is marshalled as a char* to null-terminated ANSI text. When the struct comes from
    /// native code, the marshaller copies that text into a new managed string.
    /// </summary>
    [MarshalAs(UnmanagedType.LPStr)] public string dataId;
    public SEType typeId;
}

/// <summary>
/// This mirrors SEOutputData, but the id is typed as SECANMsgTypes, so its value has to line up
/// with that enum's implicit numbering, which starts at 1.
/// </summary>
public struct SECANData_
{
    public SECANMsgTypes numericalDataId;
    [MarshalAs(UnmanagedType.LPStr)] public string dataId;
}

/// <summary>
/// The enum is backed by long because several members exceed int.MaxValue (2147483647). Area blocks
/// start at multiples of 4096 from 8192 (System) up to 65536 (Notification), and then at multiples
/// of 65536 from 196608 (Usb) onward. Each block's DefaultError member, where it has one, sits at
/// the block's base.
/// </summary>
public enum SEErrorId : long
{
    Success = 0,
    /// <summary>
    /// 4294967295 equals uint.MaxValue, so this value and the JsonRpc values fit in 32 bits only
    /// when read as unsigned. An int such as -1 widens to the long -1, not to this member, so cast
    /// through uint first: (SEErrorId)(uint)x.
    /// </summary>
    UndefinedError = 4294967295,
    JsonRpcDefaultError = 4294935296,
    JsonRpcParsingError = 4294934596,
    JsonRpcInvalidRequest = 4294934696,
    JsonRpcMethodNotFound = 4294934695,
    JsonRpcInvalidParams = 4294934694,
    JsonRpcInternalError = 4294934693,
    JsonRpcCallFailed = 4294935295,
    JsonRpcWrongVersion = 4294935294,
    JsonRpcServerNotInitialized = 4294935293,
    JsonRpcTooFewParams = 4294935292,
    SystemDefaultError = 8192,
    SystemBusy = 8193,
    SystemNotImplemented = 8194,
    SystemNotInTrackingState = 8195,
    SystemNotInIdleState = 8196,
    SystemOperationTimeout = 8197,
    GazeCalibrationDefaultError = 12288,
    GazeCalibrationNotInitialized = 12289,
    GazeCalibrationCollecting = 12290,
    GazeCalibrationCalibrationPointNotFoundInWorldModel = 12291,
    GazeCalibrationCollectionDoesNotExist = 12292,
    GazeCalibrationCollectingAutomatic = 12293,
    /// <summary>
    /// Codes inside a block are not contiguous: this one jumps from 12293 to 12305, Logging jumps
    /// from 16387 to 16417, and Tracking from 24577 to 24609. Compare against named members rather
    /// than testing numeric ranges within a block.
    /// </summary>
    GazeCalibrationNotEnoughCalibrationData = 12305,
    GazeCalibrationNoFixationInCollection = 12306,
    GazeCalibrationCalibrationCouldNotBeSolved = 12307,
    GazeCalibrationCanceled = 12308,
    GazeCalibrationCalibrationError = 12309,
    LoggingDefaultError = 16384,
    LoggingSetFileNotFound = 16385,
    LoggingSetFileEmpty = 16386,
    LoggingSetSpecificationNoLogFound = 16387,
    LoggingStartNoLogfileDefined = 16417,
    LoggingStopNotStarted = 16449,
    LoggingDirectoryNotValid = 16450,
    LoggingStartLogInProgress = 16451,
    ProfileDefaultError = 20480,
    ProfileLoadFileNotFound = 20481,
    ProfileSaveEmptyFilename = 20482,
    ProfileFailedToReadFile = 20483,
    ProfileOnlyGazeCalibration = 20484,
    ProfileFailedToWriteFile = 20485,
    ProfileLoadTracking = 20486,
    ProfileDirectoryNotValid = 20487,
    ProfileRefinderMissing = 20488,
    ProfileAlreadyInitialized = 20489,
    TrackingDefaultError = 24576,
    TrackingStartFailed = 24577,
    TrackingStopFailed = 24609,
    TrackingStartAlreadyTracking = 24610,
    TrackingStopNoOngoingTracking = 24611,
    ImageSourceDefaultError = 28672,
    ImageSourceSetRecordingFailed = 28673,
    ImageSourceSetCamerasFailed = 28674,
    ImageSourceGetCameraImageIndexOutOfBounds = 28675,
    ImageSourceSetFileEmpty = 28676,
    ImageSourceCamerasNotAvailable = 28677,
    ImageSourceSetRecordingCouldNotFindRecording = 28678,
    RecordingDefaultError = 32768,
    RecordingSetFileFailed = 32769,
    RecordingStartNoFileSet = 32770,
    RecordingStartAlreadyRecording = 32771,
    RecordingStopNotRecording = 32772,
    RecordingDirectoryNotValid = 32773,
    RecordingNotSupported = 32774,
    RecordingUnknownCompressionType = 32775,
    RecordingFileSizeLimitReached = 32776,
    RecordingNotSupportedByLicense = 32777,
    RecordingInvalidSetup = 32778,
    DataStreamDefaultError = 40960,
    DataStreamUDPOpenFailed = 40961,
    DataStreamUDPCloseFailed = 40962,
    DataStreamTCPOpenFailed = 40963,
    DataStreamTCPCloseFailed = 40964,
    DataStreamTCPAlreadyOpen = 40965,
    DataStreamTCPDoesNotExist = 40966,
    DataStreamUDPAlreadyOpen = 40967,
    DataStreamUDPDoesNotExist = 40968,
    WorldModelDefaultError = 45056,
    WorldModelGetFailed = 45057,
    WorldModelSetFailed = 45058,
    WorldModelLoadFailed = 45059,
    WorldModelInvalid = 45060,
    ChessboardDefaultError = 49152,
    ChessboardNoLicense = 49153,
    ChessboardTrackingNotActive = 49154,
    KeyDefaultError = 57344,
    KeyAlreadyReleased = 57345,
    KeyAlreadyPressed = 57346,
    PlaybackDefaultError = 61440,
    PlaybackPauseFailed = 61441,
    PlaybackResumeFailed = 61442,
    PlaybackSetPositionFailed = 61443,
    PlaybackSetStartStopPositionFailed = 61444,
    NotificationDefaultError = 65536,
    NotificationSubscribeAlreadySubscribing = 65537,
    NotificationUnsubscribeNotSubscribing = 65538,
    UsbSpeedInvalidCameraType = 196608,
    UsbSpeedInvalidCameraId = 196609,
    UsbTypeNotSupported = 196610,
    UsbCameraFirmwareNotSupported = 196611,
    UserMarkerDefaultError = 262144,
    UserMarkerInvalidTimestamp = 262145,
    UserMarkerDataOutOfRange = 262146,
    UserMarker2PositiveEdgeInRow = 262147,
    UserMarker2NegativeEdgeInRow = 262148,
    UserMarkerFirmwareNotSupported = 262149,
    UserMarkerMissedEdgeDetected = 262150,
    ReflexReductionSetFailed = 327680,
    ReflexReductionNotSupported = 327681,
    HeadTrackingSetFailed = 393216,
    SubjectCategoryNotSupportedByLicense = 458752,
    IlluminationModeNotSupported = 524288
}
