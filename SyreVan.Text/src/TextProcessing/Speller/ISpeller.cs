using System;
using System.Collections.Generic;

namespace SyreVan.Text.TextProcessing.Speller
{
    public interface ISpeller : IDisposable
    {
        /// <summary>
        /// Occurs when an element in the spelling object (represented to as a word?) has its spelling correctness changed.
        /// </summary>
        event EventHandler SpellingChanged;

        /// <summary>
        /// Determines whether the given word is spelled correctly.
        /// </summary>
        /// <param name="word">The word to check</param>
        /// <returns>True if the word is spelled correctly.</returns>
        bool IsSpelledCorrectly(string word);

        /// <summary>
        /// Sets the spelling correctness for the given word.
        /// </summary>
        /// <param name="word">The word to mark</param>
        /// <param name="isCorrect">Whether the word is spelled correctly or not.</param>
        void SetSpelling(string word, bool isCorrect);

        /// <summary>
        /// Obtains a list of suggested spellings for the given word. The list may be empty.
        /// </summary>
        /// <param name="word">The word to obtain suggestions for.</param>
        /// <param name="maxSuggestions">The maximum number of words in th elist.</param>
        /// <param name="phonetic">Whether to attempt phonetic matching or not.</param>
        /// <returns>A list of words, most appropriate first.</returns>
        IEnumerable<string> SuggestWords(string word, int maxSuggestions, bool phonetic);
    }
}
