/*
 * Word and character counting for spoken text; the word list decides whether speech is recorded at
 * all.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class SpokenTextUtils
    {
        /// <summary>
        /// A word is a run of letters, digits, underscores, apostrophes and hyphens, plus any dot
        /// followed by a word character and another dot: "U.S.A." matches as "U.S.A", and "don't"
        /// and "well-known" are one word each.
        /// </summary>
        private const string WordCountRegex = @"([\w'-]|(\.(?=\w\.)))+";
        public static string[] GetSpokenWords(string text)
        {
            if (text == null)
            {
                return Array.Empty<string>();
            }

            return Regex.Matches(text, WordCountRegex)
                .OfType<Match>()
                .Select(m => m.Groups[0].Value)
                .ToArray();
        }

        public static int GetCharacterCount(string text)
        {
            // Counts text elements, so a surrogate pair or a letter with combining marks counts as
            // one; StringInfo throws ArgumentNullException on null text.
            var stringInfo = new StringInfo(text);
            return stringInfo.LengthInTextElements;
        }
    }
}
