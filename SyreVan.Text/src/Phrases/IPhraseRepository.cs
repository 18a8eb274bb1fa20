using System;
using System.Collections.Generic;
using System.Threading;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Predictor;

namespace SyreVan.Text.Phrases
{
    public interface IPhraseRepository : IDisposable
    {
        /// <summary>
        /// Only items with a count of words equal to or greater than this setting will be learnt.
        /// </summary>
        public int MinimumWordsInPhrase { get; set; }

        /// <summary>
        /// The path and filename of the repository database.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Finds phrases that match specified text, and updates them, and if none exist, adds them to the database.
        /// </summary>
        /// <param name="text">The text to add or update</param>
        /// <param name="timestamp">The time the text was spoken</param>
        /// <param name="getLocationCallback">A callback to the method to provide a location for the suggestion.  This is done lazily,
        /// because you don't want to try and access GPS for every single text run added ever, only those that need it (eg not
        /// punctuation).</param>
        /// <returns>List of phrase IDs that were added.</returns>
        IEnumerable<long> FindOrCreatePhrases(TextBase text, DateTime timestamp, Func<SpaceTimeMarker> getLocationCallback);

        IEnumerable<Phrase> GetSuggestions(TextContext textContext, SpaceTimeMarker location, IPredictor predictor, int count, CancellationToken cancellationToken);

        /// <summary>
        /// Finds phrases in the repository that contain the specifed text as part of their phrase.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <param name="token">A cancellation token provided to cancel the query.</param>
        /// <returns>List of phrases found.</returns>
        IEnumerable<Phrase> FindPhrases(string text, CancellationToken token);

        /// <summary>
        /// Lists all phrases in the repository.
        /// </summary>
        /// <param name="token">A cancellation  token provided to cancel the query.</param>
        IEnumerable<Phrase> GetAllPhrases(CancellationToken token);

        /// <summary>
        /// Deletes all phrases.
        /// </summary>
        void DeleteAllPhrases();

        /// <summary>
        /// Deletes a specific phrase in the database based on its ID.
        /// </summary>
        bool DeletePhrase(long phraseId);
    }
}
