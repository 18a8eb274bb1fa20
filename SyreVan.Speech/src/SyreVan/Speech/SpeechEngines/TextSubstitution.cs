using System.Collections.Generic;
using System.Text;

namespace SyreVan.Speech.SpeechEngines
{
    internal enum TextSubstitutionType
    {
        /// <summary>The text is passed on as it is.</summary>
        Standard,

        /// <summary>The characters that XML reserves are escaped, for engines given markup.</summary>
        Special
    }

    /// <summary>
    /// Prepares the text of a speech chunk for an engine, recording for each character of the
    /// result the index of the character of the original text it came from, so that word positions
    /// the engine reports can be mapped back.
    /// </summary>
    internal static class TextSubstitution
    {
        public static string ApplySubstitutions(string text, TextSubstitutionType type, List<int> charPositions)
        {
            charPositions.Clear();
            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var substitute = type == TextSubstitutionType.Special ? Escape(text[i]) : null;
                if (substitute == null)
                {
                    result.Append(text[i]);
                    charPositions.Add(i);
                    continue;
                }

                result.Append(substitute);
                foreach (var unused in substitute)
                    charPositions.Add(i);
            }
            return result.ToString();
        }

        private static string Escape(char c)
        {
            switch (c)
            {
                case '&': return "&amp;";
                case '<': return "&lt;";
                case '>': return "&gt;";
                case '"': return "&quot;";
                case '\'': return "&apos;";
                default: return null;
            }
        }
    }
}
