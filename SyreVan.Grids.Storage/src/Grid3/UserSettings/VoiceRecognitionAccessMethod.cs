/*
 * The voice recognition access method, with a wake-up phrase and automatic rest timing.
 */
using System;
using System.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class VoiceRecognitionAccessMethod : UserAccessMethod
    {
        /// <summary>
        /// Translated through StringTranslator on each read, with "Voice Window" as the second
        /// argument.
        /// </summary>
        public static string DefaultWakeUpPhrase => StringTranslator.T("Hey Grid 3", "Voice Window");
        /// <summary>
        /// Together with RestTimeoutMax this gives a range of 2 to 30 seconds, and the 10-second
        /// default lies inside it.
        /// </summary>
        public static TimeSpan RestTimeoutMin => TimeSpan.FromSeconds(2);
        public static TimeSpan RestTimeoutMax => TimeSpan.FromSeconds(30);

        public override AccessDeviceType DeviceType => AccessDeviceType.VoiceRecognition;

        public override UserAccessMethodType Type => UserAccessMethodType.VoiceRecognition;

        [DefaultValue("#F37934CC")]
        public Color HighlightColour { get; set; }

        [DefaultValue("#A9A9A9FF")]
        public override Color ComputerControlPointerColour { get; set; }

        [DefaultValue(true)]
        public bool IsAutoRestEnabled { get; set; }

        public string WakeUpPhrase { get; set; }

        public TimeSpan RestTimeout { get; set; }

        public override void SetDefaults(bool fromConstructor = false)
        {
            // These two are set before the base call, which then applies the attribute-driven
            // defaults.
            WakeUpPhrase = DefaultWakeUpPhrase;
            RestTimeout = TimeSpan.FromSeconds(10);

            base.SetDefaults(fromConstructor);
        }
    }
}
