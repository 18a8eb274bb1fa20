namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    /// <summary>The result of a QuickLink2 call; LIBRARY_NOT_LOADED is this program's own, for a library that isn't there.</summary>
    internal enum QLError
    {
        QL_ERROR_OK = 0,
        QL_ERROR_INVALID_DEVICE_ID = 1,
        QL_ERROR_INVALID_SETTINGS_ID = 2,
        QL_ERROR_INVALID_CALIBRATION_ID = 3,
        QL_ERROR_INVALID_TARGET_ID = 4,
        QL_ERROR_INVALID_PASSWORD = 5,
        QL_ERROR_INVALID_PATH = 6,
        QL_ERROR_INVALID_DURATION = 7,
        QL_ERROR_INVALID_POINTER = 8,
        QL_ERROR_TIMEOUT_ELAPSED = 9,
        QL_ERROR_INTERNAL_ERROR = 10,
        QL_ERROR_BUFFER_TOO_SMALL = 11,
        QL_ERROR_CALIBRATION_NOT_INITIALIZED = 12,
        QL_ERROR_DEVICE_NOT_STARTED = 13,
        QL_ERROR_NOT_SUPPORTED = 14,
        QL_ERROR_NOT_FOUND = 15,
        LIBRARY_NOT_LOADED = 1000,
    }
}
