using System;

namespace SyreVan.Translation
{
    /// <summary>
    /// Gives the user-interface text for a source text in its group. The program ships its texts in
    /// English, which is the text itself.
    /// </summary>
    public static class StringTranslator
    {
        public static string T(string text, string group = null, string context = null, string language = null)
        {
            return text;
        }

        /// <summary>Translates a text whose wording depends on a count, and formats it with its arguments.</summary>
        public static string GetPlural(string format, params object[] args)
        {
            return format == null ? null : string.Format(format, args);
        }
    }
}
