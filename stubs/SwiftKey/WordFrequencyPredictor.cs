// Stands in for the native SwiftKey prediction engine that the program reaches through IPredictor
// (the engine and its language models are not available). It predicts from the text it has learnt:
// how often each word was used and which word followed which.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SyreVan.Text.TextProcessing.Predictor;

namespace SwiftKey
{
    public class WordFrequencyPredictor : IPredictor
    {
        // Weight of "this word followed the previous one" against "this word is frequent".
        private const double FollowingWeight = 0.7;

        private static readonly Regex WordRegex = new Regex(@"\w+(['’]\w+)*");
        private static readonly Regex SentenceRegex = new Regex(@"[.!?\n]");

        private readonly object _lock = new object();
        private readonly string _file;
        private readonly Dictionary<string, string> _forms = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> _counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Dictionary<string, int>> _following = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
        private int _total;
        private List<string> _lastLearnt = new List<string>();

        /// <param name="file">Where the learnt words are kept between runs; nothing is kept when null.</param>
        public WordFrequencyPredictor(string file = null)
        {
            _file = file;
            if (file != null && File.Exists(file))
            {
                Load(file);
            }
        }

        public IEnumerable<Suggestion> GetSuggestions(string context, string input, int maxSuggestions, Capitalisation capitalisation)
        {
            input = input ?? string.Empty;
            lock (_lock)
            {
                var previous = LastWord(context);
                return _counts.Keys
                    .Where(w => w.StartsWith(input, StringComparison.CurrentCultureIgnoreCase))
                    .Select(w => new Suggestion(Capitalise(_forms[w], capitalisation), GetProbability(w, previous)))
                    .OrderByDescending(s => s.Probability)
                    .ThenBy(s => s.Text, StringComparer.CurrentCultureIgnoreCase)
                    .Take(maxSuggestions)
                    .ToList();
            }
        }

        public IEnumerable<Suggestion> GetWordProbabilities(IEnumerable<string> words, string context = null)
        {
            lock (_lock)
            {
                var previous = LastWord(context);
                return words.Distinct().Select(w => new Suggestion(w, GetProbability(w, previous))).ToList();
            }
        }

        public bool QueryTerm(string word)
        {
            lock (_lock)
            {
                return word != null && _counts.ContainsKey(word);
            }
        }

        public void Learn(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            lock (_lock)
            {
                // The program hands each word completed with the words of its sentence before it: a text that goes on from
                // the text handed last adds only its last word, the words before are its context.
                var words = WordRegex.Matches(text).Select(m => m.Value).ToList();
                var learnt = _lastLearnt.Count > 0 && words.Count > _lastLearnt.Count && _lastLearnt.SequenceEqual(words.Take(_lastLearnt.Count), StringComparer.OrdinalIgnoreCase) ? words.Count - 1 : 0;
                _lastLearnt = words;
                var index = 0;
                foreach (var sentence in SentenceRegex.Split(text))
                {
                    string previous = null;
                    foreach (Match match in WordRegex.Matches(sentence))
                    {
                        var word = match.Value;
                        if (index++ >= learnt)
                        {
                            Count(word, previous, 1);
                        }
                        previous = word;
                    }
                }
            }
        }

        public void Remove(string word)
        {
            lock (_lock)
            {
                if (_counts.TryGetValue(word, out var count))
                {
                    _total -= count;
                    _counts.Remove(word);
                    _forms.Remove(word);
                }
                _following.Remove(word);
                foreach (var next in _following.Values)
                {
                    next.Remove(word);
                }
            }
        }

        public void Save()
        {
            if (_file == null)
            {
                return;
            }
            lock (_lock)
            {
                var lines = _counts.Select(w => string.Join("\t", "w", _forms[w.Key], w.Value.ToString(CultureInfo.InvariantCulture)))
                    .Concat(_following.SelectMany(p => p.Value.Select(n => string.Join("\t", "f", p.Key, n.Key, n.Value.ToString(CultureInfo.InvariantCulture)))));
                File.WriteAllLines(_file, lines);
            }
        }

        public void Dispose()
        {
        }

        private void Load(string file)
        {
            foreach (var parts in File.ReadAllLines(file).Select(l => l.Split('\t')))
            {
                if (parts.Length == 3 && parts[0] == "w")
                {
                    Count(parts[1], null, int.Parse(parts[2], CultureInfo.InvariantCulture));
                }
                else if (parts.Length == 4 && parts[0] == "f")
                {
                    AddFollowing(parts[1], parts[2], int.Parse(parts[3], CultureInfo.InvariantCulture));
                }
            }
        }

        private void Count(string word, string previous, int count)
        {
            _counts.TryGetValue(word, out var current);
            _counts[word] = current + count;
            // A word is offered in lower case unless it was learnt with capitals inside it ("McDonald").
            var form = word.Skip(1).Any(char.IsUpper) ? word : word.ToLower(CultureInfo.CurrentCulture);
            if (!_forms.ContainsKey(word) || form == word)
            {
                _forms[word] = form;
            }
            _total += count;
            if (previous != null)
            {
                AddFollowing(previous, word, count);
            }
        }

        private void AddFollowing(string previous, string word, int count)
        {
            if (!_following.TryGetValue(previous, out var next))
            {
                _following[previous] = next = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            }
            next.TryGetValue(word, out var current);
            next[word] = current + count;
        }

        private double GetProbability(string word, string previous)
        {
            _counts.TryGetValue(word, out var count);
            var frequency = (count + 1.0) / (_total + _counts.Count + 1.0);
            if (previous == null || !_following.TryGetValue(previous, out var next))
            {
                return frequency;
            }
            next.TryGetValue(word, out var followed);
            return FollowingWeight * followed / next.Values.Sum() + (1 - FollowingWeight) * frequency;
        }

        private static string LastWord(string context)
        {
            if (string.IsNullOrWhiteSpace(context) || SentenceRegex.IsMatch(context.TrimEnd().LastOrDefault().ToString()))
            {
                return null;
            }
            var words = WordRegex.Matches(context);
            return words.Count == 0 ? null : words[words.Count - 1].Value;
        }

        private static string Capitalise(string word, Capitalisation capitalisation)
        {
            switch (capitalisation)
            {
                case Capitalisation.UpperCase:
                    return word.ToUpper(CultureInfo.CurrentCulture);
                case Capitalisation.InitialCase:
                    return word.Length == 0 ? word : char.ToUpper(word[0], CultureInfo.CurrentCulture) + word.Substring(1);
                default:
                    return word;
            }
        }
    }
}
