/*
 * Enums shared with the native eye tracker: eyelid state, CAN message type ids and notification
 * kinds. Their numeric values are part of the contract with native data, so members must not be
 * renumbered or reordered.
 */
namespace SyreVan.EyeGaze.Desktop.SmartEye.API
{
    public enum SEEyelidState : byte { Undetected = 0, Open = 1, Closed = 2 };
    public enum SECANMsgTypes
    {
        /// <summary>
        /// Only this first member has an explicit value, and each later one is one more. So
        /// SE_CAN_USERTIMESTAMP is 2 and SE_CAN_LAST_MESSAGE is 32, and inserting a member shifts
        /// every value after it.
        /// </summary>
        SE_CAN_SYNCH = 1,
        SE_CAN_USERTIMESTAMP,
        SE_CAN_HEADPOSITION,
        SE_CAN_HEADROTATION,
        SE_CAN_GAZEORIGIN,
        SE_CAN_GAZEDIRECTION,
        SE_CAN_EYECLOSURE,
        SE_CAN_BOTHEYECLOSURES,
        SE_CAN_PUPILDIAMETER,
        SE_CAN_BOTHPUPILDIAMETERS,
        SE_CAN_ASCIIKEY,
        SE_CAN_WORLDINTERSECTION,
        SE_CAN_FILTEREDGAZEDIRECTION,
        SE_CAN_FILTEREDLEFTGAZEDIRECTION,
        SE_CAN_FILTEREDRIGHTGAZEDIRECTION,
        SE_CAN_SYNCH_NON_REALTIME,
        SE_CAN_USERTIMESTAMP_NON_REALTIME,
        SE_CAN_BLINK,
        SE_CAN_SACCADE,
        SE_CAN_LEFTBLINKCLOSINGMIDTIME,
        SE_CAN_LEFTBLINKCLOSINGAMPLITUDE,
        SE_CAN_LEFTBLINKCLOSINGSPEED,
        SE_CAN_LEFTBLINKOPENINGMIDTIME,
        SE_CAN_LEFTBLINKOPENINGAMPLITUDE,
        SE_CAN_LEFTBLINKOPENINGSPEED,
        SE_CAN_RIGHTBLINKCLOSINGMIDTIME,
        SE_CAN_RIGHTBLINKCLOSINGAMPLITUDE,
        SE_CAN_RIGHTBLINKCLOSINGSPEED,
        SE_CAN_RIGHTBLINKOPENINGMIDTIME,
        SE_CAN_RIGHTBLINKOPENINGAMPLITUDE,
        SE_CAN_RIGHTBLINKOPENINGSPEED,
        SE_CAN_LAST_MESSAGE
    };

    /// <summary>
    /// The values are explicit and run from 0 to 11 with no gaps.
    /// </summary>
    public enum SENotification
    {
        trackingStarted = 0,
        trackingStopped = 1,
        endOfMovie = 2,
        collectSampleStarted = 3,
        collectSamplesStopped = 4,
        calibrationFailed = 5,
        calibrationApplied = 6,
        calibratonCleared = 7,
        recordingStarted = 8,
        recordingStopped = 9,
        recordingError = 10,
        illuminationModeSet = 11
    };

}
