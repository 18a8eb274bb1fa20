// Stands in for the platform spell checker that the program reaches through ISpeller (the repository
// holds none). The spelling itself is done by the served WeCantSpell.Hunspell package over a Hunspell
// dictionary (.dic) and affix file (.aff); words the user marks right or wrong are kept beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Text.TextProcessing.Speller;
using WeCantSpell.Hunspell;

namespace SpellChecker
{
    public class HunspellSpeller : ISpeller
    {
        private readonly WordList _wordList;
        private readonly Dictionary<string, bool> _userSpellings = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public HunspellSpeller(Stream dictionary, Stream affix)
        {
            _wordList = WordList.CreateFromStreams(dictionary, affix);
        }

        public event EventHandler SpellingChanged;

        public bool IsSpelledCorrectly(string word)
        {
            return _userSpellings.TryGetValue(word, out var isCorrect) ? isCorrect : _wordList.Check(word);
        }

        public void SetSpelling(string word, bool isCorrect)
        {
            _userSpellings[word] = isCorrect;
            SpellingChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<string> SuggestWords(string word, int maxSuggestions, bool phonetic)
        {
            // Hunspell applies the phonetic rules (PHONE) of the affix file where it has them.
            return _wordList.Suggest(word)
                .Where(s => !_userSpellings.TryGetValue(s, out var isCorrect) || isCorrect)
                .Take(maxSuggestions)
                .ToList();
        }

        public void Dispose()
        {
        }
    }
}
