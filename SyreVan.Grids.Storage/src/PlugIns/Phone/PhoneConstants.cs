/*
 * Collects the identifiers for the phone plug-in: live cells for calls, notifications and volume,
 * the contacts auto-content cell, and commands for browsing and editing contacts, dialling digits
 * and symbols, answering, calling, hanging up and changing volume. Almost every value is "Phone."
 * plus a suffix, such as "Phone.DialFive".
 */
namespace SyreVan.Grids.Storage.PlugIns.Phone
{
    #region Constants

    public static class PhoneConstants
    {
        public const string PhonePlugInID = "Phone";
        private const string ID = PhonePlugInID;
        /// <summary>
        /// This live cell value, "Phone.Call", is the same string as CallCommandId below, so the
        /// two compare equal.
        /// </summary>
        public const string PhoneCallLiveCellID = ID + ".Call";
        public const string PhoneNotificationLiveCellID = ID + ".Notifications";
        /// <summary>
        /// "Phone.Volume" is likewise the same string as VolumeCommandId.
        /// </summary>
        public const string PhoneVolumeLiveCellID = ID + ".Volume";
        public const string PhoneAutoContentCellID = ID + ".Contacts";
        internal const string MoreContactsCommandId = ID + ".MoreContacts";
        internal const string PreviousCommandId = ID + ".Previous";
        internal const string NextCommandId = ID + ".Next";
        internal const string OpenCommandId = ID + ".Open";
        internal const string DeleteCommandId = ID + ".Delete";
        /// <summary>
        /// The dial identifiers spell digits as words, from ".DialZero" to ".DialNine", followed by
        /// plus, asterisk, hash and pause.
        /// </summary>
        internal const string DialZeroCommandId = ID + ".DialZero";
        internal const string DialOneCommandId = ID + ".DialOne";
        internal const string DialTwoCommandId = ID + ".DialTwo";
        internal const string DialThreeCommandId = ID + ".DialThree";
        internal const string DialFourCommandId = ID + ".DialFour";
        internal const string DialFiveCommandId = ID + ".DialFive";
        internal const string DialSixCommandId = ID + ".DialSix";
        internal const string DialSevenCommandId = ID + ".DialSeven";
        internal const string DialEightCommandId = ID + ".DialEight";
        internal const string DialNineCommandId = ID + ".DialNine";
        internal const string DialPlusCommandId = ID + ".DialPlus";
        internal const string DialAsteriskCommandId = ID + ".DialAsterisk";
        internal const string DialHashCommandId = ID + ".DialHash";
        internal const string DialPauseCommandId = ID + ".DialPause";
        internal const string DialContactCommandId = ID + ".DialContact";
        internal const string AcceptCallCommandId = ID + ".AcceptCall";
        internal const string CallCommandId = ID + ".Call";
        internal const string CallNowCommandId = ID + ".CallNow";
        internal const string HangUpCommandId = ID + ".HangUp";
        /// <summary>
        /// This value has no "Phone." prefix, so it is the bare string "EditContact". The SMS
        /// edit-contact identifier is "Sms.EditContact" instead.
        /// </summary>
        internal const string EditContactCommandId = "EditContact";
        internal const string ToggleLoudspeakerCommandId = ID + ".ToggleLoudspeaker";
        internal const string VolumeCommandId = ID + ".Volume";
        internal const string VolumeDownCommandId = ID + ".VolumeDown";
        internal const string VolumeUpCommandId = ID + ".VolumeUp";
    }

    #endregion Constants
}
