using System.Collections.Generic;

namespace SyreVan.Speech.SpeechEngines
{
    /// <summary>The Nuance engine's three-letter language codes and the cultures they name.</summary>
    internal static class NuanceVoices
    {
        private static readonly Dictionary<string, string> _languageCodes = new Dictionary<string, string>
        {
            { "ARW", "ar-SA" }, { "BAE", "eu-ES" }, { "CAE", "ca-ES" }, { "CAH", "zh-HK" },
            { "CZC", "cs-CZ" }, { "DAD", "da-DK" }, { "DUB", "nl-BE" }, { "DUN", "nl-NL" },
            { "ENA", "en-AU" }, { "ENG", "en-GB" }, { "ENI", "en-IN" }, { "ENS", "en-GB" },
            { "ENU", "en-US" }, { "ENZ", "en-ZA" }, { "FIF", "fi-FI" }, { "FRC", "fr-CA" },
            { "FRF", "fr-FR" }, { "GED", "de-DE" }, { "GLE", "gl-ES" }, { "GRG", "el-GR" },
            { "HEI", "he-IL" }, { "HII", "hi-IN" }, { "HUH", "hu-HU" }, { "IDI", "id-ID" },
            { "ITI", "it-IT" }, { "JPJ", "ja-JP" }, { "KOK", "ko-KR" }, { "MNC", "zh-CN" },
            { "MNT", "zh-TW" }, { "NON", "nb-NO" }, { "PLP", "pl-PL" }, { "PTB", "pt-BR" },
            { "PTP", "pt-PT" }, { "ROR", "ro-RO" }, { "RUR", "ru-RU" }, { "SKS", "sk-SK" },
            { "SPE", "es-ES" }, { "SPM", "es-MX" }, { "SWS", "sv-SE" }, { "THT", "th-TH" },
            { "TRT", "tr-TR" },
        };

        /// <summary>The culture of a Nuance language code, or null when it is unknown.</summary>
        public static string GetLanguageCode(string languageTlw)
        {
            return languageTlw != null && _languageCodes.TryGetValue(languageTlw.ToUpperInvariant(), out var code) ? code : null;
        }
    }
}
