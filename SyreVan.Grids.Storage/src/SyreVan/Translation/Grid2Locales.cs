using System;
using System.Globalization;
using System.Linq;

namespace SyreVan.Translation
{
    /// <summary>
    /// The languages of the older user data format, which names them in English ("English", "French",
    /// "English (United States)"), and their locale codes. A language named alone stands for its main locale;
    /// English for en-GB.
    /// </summary>
    public static class Grid2Locales
    {
        private const string English = "English";
        private const string EnglishCode = "en-GB";

        /// <summary>The locale code of a language name, or null when no locale has that name.</summary>
        public static string GetCode(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;
            if (string.Equals(name, English, StringComparison.OrdinalIgnoreCase))
                return EnglishCode;

            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => !string.IsNullOrEmpty(c.Name)).ToList();
            var culture = cultures.FirstOrDefault(c => !c.IsNeutralCulture && (c.Name.Equals(name, StringComparison.OrdinalIgnoreCase) || c.EnglishName.Equals(name, StringComparison.OrdinalIgnoreCase)));
            if (culture != null)
                return culture.Name;

            var language = cultures.FirstOrDefault(c => c.IsNeutralCulture && c.EnglishName.Equals(name, StringComparison.OrdinalIgnoreCase));
            return language == null ? null : CultureInfo.CreateSpecificCulture(language.Name).Name;
        }

        /// <summary>The language name of a locale code, or null when the code is no locale.</summary>
        public static string GetName(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
                return null;
            if (string.Equals(code, EnglishCode, StringComparison.OrdinalIgnoreCase))
                return English;

            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(code, predefinedOnly: true);
            }
            catch (CultureNotFoundException)
            {
                return null;
            }

            var language = culture.IsNeutralCulture ? culture : culture.Parent;
            return language.Name.Length > 0 && language.EnglishName != English && GetCode(language.EnglishName) == culture.Name
                ? language.EnglishName
                : culture.EnglishName;
        }
    }
}
