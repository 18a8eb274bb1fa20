using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.TextProcessing.TextReplacement
{
    public static class AutoReplacer
    {
        public static TextBase GetReplacementPhrase(IEnumerable<AutoReplacement> autoReplacements, string original, out int lengthReplacement)
        {
            lengthReplacement = 0;
            string originalLowercase = original.ToLowerInvariant();
            // Chat clients may convert space to non-breaking space characters
            originalLowercase = originalLowercase.Replace('\u00A0', ' ');
            int originalLength = originalLowercase.Length;

            if (autoReplacements.Any())
            {
                int maxLength = autoReplacements.Max(x => x.Original.Length);
                if (maxLength > originalLength)
                    maxLength = originalLength;
                for (var currentLength = maxLength; currentLength >= 1; currentLength--)
                {
                    // Matching phrases only seems to work well on word boundaries (starts and ends of replacements)
                    // and when the word hasn't been extended (hel -> hello)
                    // (note originalLowercase will have been trimmed of both whitespace and punctuation)
                    if (!Characters.IsAlphanumeric((" " + originalLowercase).Substring(originalLength - currentLength, 1)[0]))
                    {
                        // First look for a replacement with only one word when we've had some direct text input
                        foreach (var toReplace in autoReplacements.Where(x => x.OriginalLength == currentLength)
                            .Where(x => originalLowercase.Substring(originalLowercase.Length - currentLength) == x.OriginalLowerCase))
                        {
                            lengthReplacement = currentLength;
                            return toReplace.Replacement;
                        }
                    }
                }
            }
            return null;
        }
    }
}
