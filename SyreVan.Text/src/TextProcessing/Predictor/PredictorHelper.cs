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

        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        for (int i = 0; i <= phrase.Length; i++)
        {
            if (i == phrase.Length || char.IsWhiteSpace(phrase[i]))
            {
                string text = phrase.Substring(0, i).Trim();
                string value = new string(text.ToCharArray().Where((char c) => !Characters.Punctuation.Contains(c)).ToArray());
                if (value != string.Empty)
                {
                    list.Add(new KeyValuePair<string, string>(text, value));
                }

                if (i != phrase.Length)
                {
                    phrase = phrase.Substring(i + 1);
                    i = 0;
                }
            }
        }

        IEnumerable<string> source = list.Select((KeyValuePair<string, string> w) => w.Value).Distinct();
        IPredictor predictor = list.Count > 1 ? getPredictor?.Invoke() : null;
        IEnumerable<Suggestion> source2 = predictor != null
            ? predictor.GetWordProbabilities(source)
            : source.Select((string word) => new Suggestion(word, 0.0));

        Dictionary<string, double> wordProbabilityDictionary = source2.ToDictionary((Suggestion w) => w.Text, (Suggestion w) => w.Probability);
        List<Suggestion> list2 = new List<Suggestion>();
        for (int num = maxWordsPerSuggestion; num > 0; num--)
        {
            for (int j = 0; j <= list.Count - num; j++)
            {
                IEnumerable<KeyValuePair<string, string>> source3 = list.Skip(j).Take(num);
                list2.Add(new Suggestion(string.Join(" ", source3.Select((KeyValuePair<string, string> w) => w.Key)), source3.Aggregate(1.0, (double a, KeyValuePair<string, string> w) => a * wordProbabilityDictionary[w.Value])));
            }
        }

        return list2.OrderBy((Suggestion p) => p.Probability);
    }
}
