/*
 * Ranks candidate words by probability through a suggestion callback supplied by the caller. The
 * callback scores the candidates in context, and this code scores any candidate the callback
 * omits, treating a multi-word candidate as a chain of per-word scores. All scores are then
 * normalised to sum to one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.Phrases;
using SyreVan.Text.TextProcessing.Predictor;

namespace SyreVan.Text.Platform.TextProcessing.Predictor
{
    internal static class SwiftKeyUtility
    {
        public const string Licence = "SWIFTKEY_LICENCE_PLACEHOLDER";

        public static IEnumerable<Suggestion> GetWordProbabilitiesHelper(IEnumerable<string> words, string startingContext,
            Func<string, string[], List<Suggestion>> getSuggestionsCallback)
        {
            var wordsArray = words.ToArray();

            if (!wordsArray.Any())
                return new Suggestion[0];

            if (startingContext == null)
                startingContext = "";

            wordsArray = wordsArray.Distinct().ToArray();

            // A single distinct candidate skips the callback and is returned with probability
            // zero.
            if (wordsArray.Length == 1)
                return new[] { new Suggestion(wordsArray.Single(), 0d) };

            // This list from the callback is extended and normalised in place below.
            var suggestions = getSuggestionsCallback(startingContext, wordsArray);

            foreach (var w in words.Where(t => suggestions.All(s => s.Text != t)))
            {
                var probability = 0d;

                var wordSplit = Phrase.GetWords(w).ToList();
                // An omitted single-word candidate keeps probability zero.
                if (wordSplit.Count > 1)
                {
                    var context = startingContext;
                    probability = 1d;
                    foreach (var wordSplitPart in wordSplit)
                    {
                        var modelSplit = getSuggestionsCallback(context, new[] { wordSplitPart }).FirstOrDefault();
                        probability *= (modelSplit == null ? 0d : modelSplit.Probability);
                        // Each part is scored given the text so far, so parts scoring 0.5 then 0.2
                        // give 0.1.
                        context += wordSplitPart + " ";
                    }
                }

                suggestions.Add(new Suggestion(w, probability));
            }

            var totalProbability = suggestions.Sum(s => s.Probability);
            // If all scores are zero they are left unchanged; otherwise scores of 0.1 and 0.3
            // become 0.25 and 0.75.
            if (totalProbability > 0)
            {
                foreach (var suggestion in suggestions)
                {
                    suggestion.Probability /= totalProbability;
                }
            }

            return suggestions.OrderByDescending(s => s.Probability);
        }
    }
}
