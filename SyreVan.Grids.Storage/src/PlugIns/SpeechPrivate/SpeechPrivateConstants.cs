/*
 * Defines identifiers for the private, auditory speech settings: live cells for private volume,
 * pitch and speed, and commands to change the auditory voice, volume, speed and pitch.
 */
namespace SyreVan.Grids.Storage.PlugIns.SpeechPrivate
{
    #region Constants

    public static class SpeechPrivateConstants
    {
        /// <summary>
        /// Hard-coded as "Speech", equal to SpeechConstants.SpeechPlugInID, which is derived with
        /// nameof. Changing either one alone gives the two classes different prefixes.
        /// </summary>
        public const string SpeechPlugInID = "Speech";
        private const string ID = SpeechPlugInID;
        public const string PrivateVolumeLiveCellID = ID + ".PrivateVolume";
        public const string PrivatePitchLiveCellID = ID + ".PrivatePitch";
        public const string PrivateSpeedLiveCellID = ID + ".PrivateSpeed";
        /// <summary>
        /// Every command here uses an "Auditory" suffix, mirroring the "Speech"-suffixed commands
        /// in SpeechConstants; for example, "Speech.AuditoryMute" pairs with "Speech.SpeechMute".
        /// </summary>
        internal const string ChangeAuditoryVoiceCommandId = ID + ".ChangeAuditoryVoice";
        internal const string AuditoryVolumeDownCommandId = ID + ".AuditoryVolumeDown";
        internal const string AuditoryVolumeUpCommandId = ID + ".AuditoryVolumeUp";
        internal const string AuditoryMuteCommandId = ID + ".AuditoryMute";
        internal const string AuditorySetVolumeCommandId = ID + ".AuditorySetVolume";
        internal const string AuditoryVolumeCommandId = ID + ".AuditoryVolume";
        internal const string AuditorySpeedCommandId = ID + ".AuditorySpeed";
        internal const string AuditorySpeedDownCommandId = ID + ".AuditorySpeedDown";
        internal const string AuditorySpeedUpCommandId = ID + ".AuditorySpeedUp";
        internal const string AuditoryPitchCommandId = ID + ".AuditoryPitch";
        internal const string AuditoryPitchDownCommandId = ID + ".AuditoryPitchDown";
        internal const string AuditoryPitchUpCommandId = ID + ".AuditoryPitchUp";
    }

    #endregion Constants
}
