/*
 * Notification kinds numbered explicitly 0 to 15 with translated messages, followed by one
 * implicit value, aliases that reuse earlier values and messages, and further codes without
 * messages.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage
{
    public enum NotificationType
    {
        [Translate("There is a problem signing in to your Lorladex account.", "Notifications Window")]
        InvalidLorladexAccount  = 0,
        [Translate("There is a problem checking mail with your email account.", "Notifications Window")]
        InvalidImapAccount = 1,
        [Translate("There is a problem sending mail with your email account.", "Notifications Window")]
        InvalidSmtpAccount = 2,
        [Translate("Grid 3 crashed and you were not offered the chance to help us fix it.", "Notifications Window")]
        UnreportedCrash = 3,
        [Translate("An update is ready to install.", "Notifications Window")]
        UpdateReady = 4,
        [Translate("There was a problem synchronising your grid sets with Dropbox for Remote Editing.", "Notifications Window")]
        SyncFailed = 5,
        [Translate("Your Dropbox account is full and unable to synchronise your grid sets for Remote Editing.", "Notifications Window")]
        SyncFull = 6,
        /// <summary>
        /// The message carries a {0} placeholder, so callers supply the text that goes after "The
        /// grid set".
        /// </summary>
        [Translate("The grid set {0} is very large and will be slow for Remote Editing.", "Notifications Window")]
        LargeGridSet = 7,
        [Translate("A remote support session is running.", "Notifications Window")]
        TeamViewer = 8,
        [Translate("There was a problem synchronising your files with Dropbox.", "Notifications Window")]
        SyncResolveRequired = 9,
        [Translate("An update for your {0} eye gaze camera is ready to install.", "Notifications Window")]
        EyeGazeFirmwareUpdateAvailable = 10,
        [Translate("An update for your Lorladex device is ready to install.", "Notifications Window")]
        GridPadFirmwareUpdateAvailable = 11,
        [Translate("Your device's power plan is set to Power Saver. This may result in Grid and your access method running slowly.", "Notifications Window")]
        PowerSaverWarning = 12,
        [Translate("Lorladex privacy policy has been updated", "Notifications Window")]
        PrivacyPolicyUpdated = 13,
        [Translate("A connection timed out.", "Notifications Window")]
        ConnectionTimeout = 14,
        /// <summary>
        /// This is the last explicit value before the implicit one, so DropboxDisconnected below
        /// depends on its position to become 16.
        /// </summary>
        [Translate("A file is busy with another task; try again when it has finished.", "Notifications Window")]
        SingleThreadIOConstraint = 15,
        /// <summary>
        /// DropboxDisconnected takes 16, one past SingleThreadIOConstraint (15); LocalFileTooLarge
        /// shares LargeGridSet's value 7 and its {0} message, and SyreVanAccountError equals 0.
        /// </summary>
        DropboxDisconnected, LocalFileTooLarge = LargeGridSet, SyreVanAccountError = InvalidLorladexAccount,
        /// <summary>
        /// Aliases here reuse earlier values, e.g. FailedSync is 5 and UpdateAvailable is 4;
        /// FirmwareUpdateFailed = 17 continues from 16 without a gap, and 17 to 25 have no
        /// Translate attribute.
        /// </summary>
        DropboxConflict = SyncResolveRequired, FailedSync = SyncFailed, FirmwareUpdateAvailable = EyeGazeFirmwareUpdateAvailable, UpdateAvailable = UpdateReady, RemoteSessionInProgress = TeamViewer, FirmwareUpdateFailed = 17, IncorrectUserEmailAddress = 18, LaunchWarning = 19, Maintenance = 20, MeterVaultIsNotActive = 21, ReceivedAnalysis = 22, ReceivedReport = 23, SyncExclusion = 24, UpdateMissing = 25
    }
}
