/*
 * Chooses the licence text and signature to pass to the engine for a voice. Three shared licence
 * instances are built once, and GetLicence returns one of them by checking the voice's licence
 * code and then its language code.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Speech.SpeechEngines.CereVoice
{
    /// <summary>
    /// Holds the text of the licence and its associated signature
    /// </summary>
    internal class CereVoiceLicence
    {
        private static readonly List<string> childVoices = new List<string>
        {
            "CereVoice_Andrew",
            "CereVoice_Mairi",
            "CereVoice_Callum",
            "CereVoice_Isla"
        };

        private static readonly CereVoiceLicence _scottishChildVoicesLicence = new CereVoiceLicence(
            "CEREVOICE_CHILD_VOICES_LICENCE_TEXT",
            "CEREVOICE_CHILD_VOICES_LICENCE_SIGNATURE");

        private static readonly CereVoiceLicence _englishVoicesLicence = new CereVoiceLicence(
            "CEREVOICE_ENGLISH_VOICES_LICENCE_TEXT",
            "CEREVOICE_ENGLISH_VOICES_LICENCE_SIGNATURE");

        private static readonly CereVoiceLicence _nonEnglishVoicesLicence = new CereVoiceLicence(
            "CEREVOICE_NON_ENGLISH_VOICES_LICENCE_TEXT",
            "CEREVOICE_NON_ENGLISH_VOICES_LICENCE_SIGNATURE");

        private CereVoiceLicence(string text, string signature)
        {
            Text = text;
            Signature = signature;
        }

        public string Text { get; }

        public string Signature { get; }

        public static CereVoiceLicence GetLicence(SpeechEngineVoice voice)
        {
            // The child-voice check runs first, so a listed child voice gets the child licence
            // even when its language code is English.
            if (childVoices.Contains(voice.LicenceCode))
                return _scottishChildVoicesLicence;

            // The case-insensitive prefix test means "en-GB" and "EN-us" both take the English
            // licence, while "fr-FR" falls through to the non-English one.
            if (voice.LanguageCode.StartsWith("en", StringComparison.OrdinalIgnoreCase))
                return _englishVoicesLicence;

            return _nonEnglishVoicesLicence;
        }
    }
}
