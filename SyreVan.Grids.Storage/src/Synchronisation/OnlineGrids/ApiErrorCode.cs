/*
 * Names the numeric error codes the online grids service returns. Codes that have user-facing text
 * carry it in a Translate attribute.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    /// <summary>
    ///     API error codes returned in the SOAP fault details.
    /// </summary>
    public enum ApiErrorCode
    {
        /// <summary>
        /// Each value is given explicitly because it has to equal the number the service sends;
        /// renumbering a member would cause faults to be read as the wrong code.
        /// </summary>
        UnknownSystemError = 0,
        ModuleNotRegistered = 1,
        /// <summary>
        /// Translate supplies the message text with "Online Grids" as its context. Members without
        /// the attribute, such as UnknownSystemError, have no message of their own.
        /// </summary>
        [SyreVan.Translation.Translate("You have reached the limit for the number of devices that may be associated with this account.", "Online Grids")]
        DeviceLimitReached = 2,
        CannotPushModulesToGuestAccounts = 3,
        ModuleDisplayNameAlreadyInUse = 4,
        [SyreVan.Translation.Translate("You have reached the limit for the number of grid sets that you can have on this account.", "Online Grids")]
        UserModuleLimitReached = 5,
        [SyreVan.Translation.Translate("This grid set contains one or more files that is too large.", "Online Grids")]
        FileSizeLimitExceeded = 6,
        [SyreVan.Translation.Translate("This grid set is too large.", "Online Grids")]
        ModuleSizeLimitExceeded = 7,
        [SyreVan.Translation.Translate("This grid set contains too many grids.", "Online Grids")]
        ModuleGridsLimitExceeded = 8,
        /// <summary>
        /// Codes 9 through 15 carry no message text.
        /// </summary>
        FileHashMismatch = 9,
        ModuleFileMissing = 10,
        DefaultLanguageMissing = 11,
        RequestBodyMissing = 12,
        ValidationFailed = 13,
        SoftwareNameNotSupported = 14,
        SoftwareVersionNotValid = 15,

        [SyreVan.Translation.Translate("Your email and/or password were not recognised.", "Online Grids")]
        LogonFailed = 16,

        DeviceNotRegistered = 17,
        ModuleFileHashNotFound = 18,
        HttpHeaderMissing = 19,
        DeviceTypeNotValid = 20,
        [SyreVan.Translation.Translate("A remote editor is already logged in to this account.", "Online Grids")]
        DeviceLicenceLimitExceeded = 21,
        [SyreVan.Translation.Translate("Your licences have already been activated for another account.", "Online Grids")]
        MemberLicenceAlreadyInUse = 22,
        /// <summary>
        /// No member uses 23, so casting 23 to this enum gives a value with no name. Codes 24, 25
        /// and 26 carry the same message, so users see the same text for all three.
        /// </summary>
        [SyreVan.Translation.Translate("Your licences could not be activated. Please contact Lorladex for support.", "Online Grids")]
        MemberLicenceComputerCodeError = 24,
        [SyreVan.Translation.Translate("Your licences could not be activated. Please contact Lorladex for support.", "Online Grids")]
        MemberLicenceUserKeyError = 25,
        [SyreVan.Translation.Translate("Your licences could not be activated. Please contact Lorladex for support.", "Online Grids")]
        MemberLicenceNotActivated = 26,
        [SyreVan.Translation.Translate("You need to upgrade to a newer version of Grid 3 to use this feature.", "Online Grids")]
        SoftwareVersionTooOld = 27,
        [SyreVan.Translation.Translate("This email address is already in use by the Primary User on another computer.", "Online Grids")]
        PrimaryDeviceAlreadyExists = 28,
        [SyreVan.Translation.Translate("No Lorladex account with this email address could be found.", "Online Grids")]
        RemoteEditorEmailNotFound = 29,
        [SyreVan.Translation.Translate("You cannot add yourself as a remote editor.", "Online Grids")]
        CannotAddSelfAsRemoteEditor = 30,
        [SyreVan.Translation.Translate("You have reached the limit for the number of remote editors that you can have on this account.", "Online Grids")]
        RemoteEditorsLimitReached = 31,
        [SyreVan.Translation.Translate("You have already added a remote editor with this email address.", "Online Grids")]
        RemoteEditorAlreadyExists = 32,
        [SyreVan.Translation.Translate("Sending an email to this address is not supported.", "Online Grids")]
        CannotSendEmailToThisDomain = 33,
        [SyreVan.Translation.Translate("Please enter more detail in your description of the problem.", "Online Grids")]
        FeedbackTooShort = 34,
        /// <summary>
        /// AuthenticationRequired is the highest value at 35 and has no message attached.
        /// </summary>
        AuthenticationRequired = 35
    }
}
