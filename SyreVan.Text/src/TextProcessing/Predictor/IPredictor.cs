using System;
using System.Collections.Generic;

namespace SyreVan.Text.TextProcessing.Predictor
{
    public enum Capitalisation
    {
        LowerCase,
        UpperCase,
        InitialCase,
        AllCaps = UpperCase, Upper = UpperCase, Capital = InitialCase, FirstLetterCaps = InitialCase, Lower = LowerCase, NoCapitalization = LowerCase
    }

    public interface IPredictor : IDisposable
    {
        /// <summary>
        /// Attempts to obtain word suggestions that could follow a specified context.
        /// </summary>
        /// <param name="context">The words that preceded this request's input.</param>
        /// <param name="input">Further characters or text that the suggestions must match, to some degree.</param>
        /// <param name="maxSuggestions">The maximum number of suggestions to return</param>
        /// <param name="capitalisation">The capitalisation the results should have</param>
        /// <returns>An ordered list of Suggestion objects.</returns>
        IEnumerable<Suggestion> GetSuggestions(string context, string input, int maxSuggestions, Capitalisation capitalisation);

        /// <summary>
        /// Obtains probability information for words in the predictor.
        /// </summary>
        /// <param name="words">Words to obtain the probability of following the specified context.</param>
        /// <param name="context">The words that precede the specified words.</param>
        IEnumerable<Suggestion> GetWordProbabilities(IEnumerable<string> words, string context = null);
        
        /// <summary>
        /// Performs a simple look-up for words in the dictionary.
        /// </summary>
        bool QueryTerm(string word);

        /// <summary>
        /// Learns new text
        /// </summary>
        /// <param name="text">The text to learn from.</param>
        void Learn(string text);

        /// <summary>
        /// Removes a word from dictionary/suggestions.
        /// </summary>
        /// <param name="word">Word to remove from the dictionaries.</param>
        void Remove(string word);

        /// <summary>
        /// Saves the learnt data.
        /// </summary>
        void Save();
    }
}
