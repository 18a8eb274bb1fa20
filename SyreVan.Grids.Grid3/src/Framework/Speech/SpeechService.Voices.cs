namespace SyreVan.Grids.Grid3.Framework.Speech
{
    public partial class SpeechService
    {
        /// <summary>
        /// The voices for a language: those of the exact language first, then those of its other regions, each by name;
        /// with <paramref name="licencedOnly"/>, only voices whose licence lets them speak.
        /// </summary>
        public IEnumerable<SpeechVoiceInfo> GetSortedVoicesForLanguage(string language, bool licencedOnly = false)
        {
            string neutral = NeutralLanguage(language);
            return Voices
                .Where(v => v.Language != null && string.Equals(NeutralLanguage(v.Language), neutral, StringComparison.OrdinalIgnoreCase))
                .Where(v => !licencedOnly || v.IsLicensed)
                .OrderBy(v => string.Equals(v.Language, language, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .ThenBy(v => v.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        private static string NeutralLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return string.Empty;
            }
            int dash = language.IndexOfAny(new[] { '-', '_' });
            return dash < 0 ? language : language.Substring(0, dash);
        }
    }
}
