/*
 * Splits a phrase into words and scores every run of consecutive words up to a maximum length.
 * Each word keeps its original text for display and a punctuation-stripped form for lookup; a
 * run's score is the product of per-word probabilities from a predictor, or zero without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Text.TextProcessing.Predictor;

public static class PredictorHelper
{
    public static IEnumerable<Suggestion> ParsePhrase(Func<IPredictor> getPredictor, string phrase, int maxWordsPerSuggestion)
    {
        if (phrase == null)
        {
            phrase = string.Empty;
        }

        List<KeyValuePair<string, string>> words = new List<KeyValuePair<string, string>>();
        for (int i = 0; i <= phrase.Length; i++)
        {
            if (i == phrase.Length || char.IsWhiteSpace(phrase[i]))
            {
                // The word is everything before this whitespace, and the remainder becomes the new
                // phrase. Because i is then incremented from 0, scanning resumes at index 1, and
                // any leading space left in the remainder is removed later by Trim.
                string word = phrase.Substring(0, i).Trim();
                string bareWord = new string(word.ToCharArray().Where((char c) => !Characters.Punctuation.Contains(c)).ToArray());
                // Words made only of punctuation are dropped.
                if (bareWord != string.Empty)
                {
                    words.Add(new KeyValuePair<string, string>(word, bareWord));
                }

                if (i != phrase.Length)
                {
                    phrase = phrase.Substring(i + 1);
                    i = 0;
                }
            }
        }

        IEnumerable<string> distinctWords = words.Select((KeyValuePair<string, string> w) => w.Value).Distinct();
        // The predictor is only requested for two or more words; with one word or none every score
        // is 0.
        IPredictor predictor = words.Count > 1 ? getPredictor?.Invoke() : null;
        IEnumerable<Suggestion> wordProbabilities = predictor != null
            ? predictor.GetWordProbabilities(distinctWords)
            : distinctWords.Select((string word) => new Suggestion(word, 0.0));

        Dictionary<string, double> wordProbabilityDictionary = wordProbabilities.ToDictionary((Suggestion w) => w.Text, (Suggestion w) => w.Probability);
        List<Suggestion> suggestions = new List<Suggestion>();
        for (int length = maxWordsPerSuggestion; length > 0; length--)
        {
            for (int j = 0; j <= words.Count - length; j++)
            {
                IEnumerable<KeyValuePair<string, string>> wordRun = words.Skip(j).Take(length);
                // Example: maxWordsPerSuggestion 4 and words red, car give the runs "red car",
                // "red", "car"; with probabilities 0.5 and 0.2 they score 0.1, 0.5 and 0.2.
                suggestions.Add(new Suggestion(string.Join(" ", wordRun.Select((KeyValuePair<string, string> w) => w.Key)), wordRun.Aggregate(1.0, (double a, KeyValuePair<string, string> w) => a * wordProbabilityDictionary[w.Value])));
            }
        }

        // Ascending, so the least probable run comes first, and OrderBy keeps longer runs ahead on
        // ties; the example yields "red car", "car", "red".
        return suggestions.OrderBy((Suggestion p) => p.Probability);
    }
}
