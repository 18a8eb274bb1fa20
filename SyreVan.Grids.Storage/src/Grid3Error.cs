/*
 * Defines error categories and numbered error codes. Each translated code's Translate attribute
 * holds its message template and context, with {0} where callers supply a value, and two codes
 * also carry an ErrorCategory attribute.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage
{
    /// <summary>
    /// Numbered implicitly from Information (0) to Other (4); Info, UserMistake, SystemIssue and
    /// None alias these.
    /// </summary>
    public enum Grid3ErrorCategory
    {
        Information,
        UnexpectedErrorAsInformation,
        ExpectedError,
        UnexpectedError,
        Other,
        Info = Information, UserMistake = ExpectedError, SystemIssue = UnexpectedError, None = Other
    }

    /// <summary>
    /// Codes are explicit from 10001 upward; each alias reuses an existing code's number, and so
    /// its message.
    /// </summary>
    public enum Grid3ErrorCode
    {
        [Translate("This Lorladex account has not been associated with a Dropbox account, and so cannot be used for remote editing.", "General")]
        RemoteEditingAccountNotConfigured = 10001,

        [Translate("This account does not have a licence for remote editing.", "General")]
        RemoteEditingNoGrid3Licence = 10002,

        /// <summary>
        /// Only this code and ReportCrashUnknownError carry an explicit category in this enum.
        /// </summary>
        [ErrorCategory(Grid3ErrorCategory.UnexpectedError)]
        [Translate("An unknown error occurred: {0}", "General")]
        OnlineGridsUnknownError = 10003,

        /// <summary>
        /// The template is only the placeholder, so the caller's text is shown as given.
        /// </summary>
        [Translate("{0}", "General")]
        OnlineGridsKnownError = 10004,

        [Translate("This account is already signed in on this device as '{0}'.", "General")]
        OnlineGridsUserAlreadyExistsOnThisComputer = 10005,

        [Translate("Network error: please check your internet connection and try again.", "General")]
        NetworkError = 10006,

        /// <summary>
        /// This message is identical to the next code's, so only the code value distinguishes the
        /// two failures.
        /// </summary>
        [Translate("There was an error getting the licence.", "Licences")]
        LeaseLicencesNotAllLicencesLicenced = 10007,

        [Translate("There was an error getting the licence.", "Licences")]
        LeaseLicencesValidationFailed = 10008,

        [Translate("This user is not set up for remote editing.", "Licences")]
        LeaseLicencesNoLicenceAvailable = 10009,

        [Translate("There was an error activating your licence on this computer.  Please run Licence Manager from the Start menu to activate your licence.", "Licences")]
        ActivateLicenceNoLicence = 10010,

        [Translate("Unable to connect to the Lorladex website.  Please check your internet connection and try again.", "Licences")]
        ActivateLicenceConnectionError = 10011,

        [Translate("The licence code you entered has not been recognised.  Please ensure you have entered letters and digits correctly.", "Licences")]
        ActivateLicenceUserKeyError = 10012,

        [Translate("This licence code has already been used and may not be used to activate any more computers.", "Licences")]
        ActivateLicenceLicenceKeyDepleted = 10013,

        [Translate("There was an error activating your licence.  Please try again later or contact Lorladex for assistance.", "Licences")]
        ActivateLicenceError = 10014,

        [ErrorCategory(Grid3ErrorCategory.UnexpectedErrorAsInformation)]
        [Translate("Unable to submit your error report. The errors have been logged instead.\n{0}", "General")]
        ReportCrashUnknownError = 10015,

        /// <summary>
        /// The size limit is written into the message text rather than passed through a
        /// placeholder.
        /// </summary>
        [Translate("This grid set is too large to be shared. You can only share grid sets smaller than 150Mb.", "Shared Grid Sets Window")]
        SharedGridSetsGridSetTooLarge = 10016,

        [Translate("The grid set can not be uploaded because you will exceed the maximum number of uploaded grid sets.", "Grid Player Window")]
        GridPlayerExceededMaxUserModuleCount = 10017,

        [Translate("This grid set does not exist in Grid Explorer and can not be updated.", "Grid Player Window")]
        GridPlayerMissingLocalGridSet = 10018,

        [Translate("The grid set {0} is licenced and can not be uploaded to Grid Player.", "Grid Player Window")]
        GridPlayerLicencedGridSet = 10019,

        [Translate("{0} contains symbols that are licenced and can not be uploaded to Grid Player.", "Grid Player Window")]
        GridPlayerLicencedSymbols = 10020,

        [Translate("The grid set can not be uploaded because it exceeds the {0} grids per grid set limit.", "Grid Player Window")]
        GridPlayerExceededMaxGridCount = 10021,

        [Translate("The grid set can not be uploaded because it exceeds the {0} maximum grid set size.", "Grid Player Window")]
        GridPlayerExceededMaxModuleSize = 10022,

        [Translate("The grid set can not be uploaded because it contains {0} files that exceed the maximum file size.", "Grid Player Window")]
        GridPlayerExceededMaxFileSize = 10023,

        /// <summary>
        /// {0} takes the directory that could not be deleted.
        /// </summary>
        [Translate("The directory '{0}' could not be deleted. Please delete this directory using Windows Explorer, and then restart the program.", "User Window")]
        DeleteUserCouldNotDeleteDirectory = 10024,
        /// <summary>
        /// UserBackUpRestoreNameInUse, EmailAlreadyInUse and File_tooLargeToUploadToOnlineCms have
        /// numbers but no Translate attribute; ConnectionUnavailable and UnableToDeleteUser reuse
        /// 10006 and 10024.
        /// </summary>
        UserBackUpRestoreNameInUse = 10025, ConnectionUnavailable = NetworkError,
        UnableToDeleteUser = DeleteUserCouldNotDeleteDirectory, EmailAlreadyInUse = 10026, File_tooLargeToUploadToOnlineCms = 10027,
        /// <summary>
        /// Both aliases equal OnlineGridsKnownError (10004), so they share its pass-through
        /// message.
        /// </summary>
        OnlineGridsBundleSynchronizationError = OnlineGridsKnownError, Grid3OnlineGridsSignInUnsuccessful = OnlineGridsKnownError
    }
}
