/*
 * Defines identifiers for the public speech plug-in: commands to stop, speak, beep, read cells,
 * play sounds and change voice, volume, speed and pitch, plus live cells and auto-content cells
 * for public volume, pitch, speed, speak-as-you-type, voices and audio devices. The prefix is
 * "Speech", the same prefix SpeechPrivateConstants uses, so the two classes share one "Speech."
 * set of values. They stay apart only through their suffixes, such as "Public" against "Private"
 * and "Speech" against "Auditory".
 */
namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    #region Constants

    public static class SpeechConstants
    {
        /// <summary>
        /// nameof yields only "Speech", the last part of this namespace, not the full namespace
        /// path.
        /// </summary>
        public const string SpeechPlugInID = nameof(Speech);
        private const string ID = SpeechPlugInID;
        internal const string StopSpeakingCommandId = ID + ".Stop";
        internal const string SpeakClipboardCommandId = ID + ".SpeakClipboard";
        /// <summary>
        /// Has no dot or prefix: the value is the single word "SpeechPlaySound".
        /// </summary>
        internal const string PlaySoundCommandId = "SpeechPlaySound";
        internal const string BeepCommandId = ID + ".Beep";
        internal const string SpeakNowCommandId = ID + ".SpeakNow";
        internal const string ReadCellCommandId = ID + ".ReadCell";
        public const string PublicVolumeLiveCellID = ID + ".PublicVolume";
        public const string PublicPitchLiveCellID = ID + ".PublicPitch";
        public const string PublicSpeedLiveCellID = ID + ".PublicSpeed";
        public const string SpeakAsYouTypeLiveCellID = ID + ".SpeakAsYouType";
        internal const string ChangeSpeechVoiceCommandId = ID + ".ChangeSpeechVoice";
        internal const string SpeechVolumeDownCommandId = ID + ".SpeechVolumeDown";
        internal const string SpeechVolumeUpCommandId = ID + ".SpeechVolumeUp";
        internal const string SpeechMuteCommandId = ID + ".SpeechMute";
        internal const string SpeechSetVolumeCommandId = ID + ".SpeechSetVolume";
        internal const string SpeechVolumeCommandId = ID + ".SpeechVolume";
        internal const string SpeechSpeedCommandId = ID + ".SpeechSpeed";
        internal const string SpeechPitchCommandId = ID + ".SpeechPitch";
        internal const string SpeechSpeedDownCommandId = ID + ".SpeechSpeedDown";
        internal const string SpeechSpeedUpCommandId = ID + ".SpeechSpeedUp";
        internal const string SpeechPitchDownCommandId = ID + ".SpeechPitchDown";
        internal const string SpeechPitchUpCommandId = ID + ".SpeechPitchUp";
        /// <summary>
        /// The auto-content cell and its matching "More" command have different suffixes,
        /// "ChangePublicVoiceAutoContent" and "MorePublicVoices", so neither can be derived from
        /// the other.
        /// </summary>
        public const string ChangePublicVoiceAutoContentCellID = ID + ".ChangePublicVoiceAutoContent";
        internal const string MorePublicVoicesCommandID = ID + ".MorePublicVoices";
        public const string ChangeAudioDeviceAutoContentCellID = ID + ".ChangeAudioDeviceAutoContent";
        internal const string MoreAudioDevicesCommandID = ID + ".MoreAudioDevices";
    }

    #endregion Constants
}
