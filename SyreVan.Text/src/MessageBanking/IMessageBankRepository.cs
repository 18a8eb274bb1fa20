using System;
using System.Collections.Generic;
using System.Threading;

namespace SyreVan.Text.MessageBanking
{
    /// <summary>
    /// Provides a connection to the database holding recordings, allows storing, updating, searching, viewing tags etc.
    /// </summary>
    public interface IMessageBankRepository : IDisposable
    {
        /// <summary>
        /// The path and file name to the database.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Indicates creation of a new database.  All existing recordings will have been cleared.
        /// </summary>
        bool IsNewDatabase { get; }

        /// <summary>
        /// Creates or updates a recording item in the database.
        /// </summary>
        /// <param name="item">The details of the recording</param>
        /// <returns>The ID of the recording in the database.</returns>
        long CreateOrUpdateRecording(RecordingItem item);

        /// <summary>
        /// Creates or updates multiple recordings.
        /// </summary>
        /// <param name="items">Details of the recordings to add</param>
        /// <returns>IDs of each recording in the database.</returns>
        IEnumerable<long> CreateOrUpdateRecordings(IEnumerable<RecordingItem> items);

        /// <summary>
        /// Finds recordings based on the transcript text.  Searches for recordings text that contains specified text, even if lower case etc.
        /// </summary>
        /// <param name="transcript">The text to check against recordings.</param>
        /// <returns>A list of recordings, which are not loaded into memory yet.</returns>
        List<RecordingItem> FindRecordings(string transcript, CancellationToken token);

        /// <summary>
        /// Returns a list of recordings and their associated categories.
        /// </summary>
        /// <param name="category">The category of the recording to look for.</param>
        /// <returns>List of recordings, which are accessed lazily</returns>
        List<RecordingItem> FindRecordingsByCategory(string category, CancellationToken token = default);

        /// <summary>
        /// Finds recordings based on the transcript text using a partial wildcard search.
        /// </summary>
        /// <param name="text">The text to search for.  Can also include % wildcard.</param>
        /// <param name="token">Allows cancellation of very long queries.</param>
        List<RecordingItem> FindRecordingsWithWildcard(string text, CancellationToken token);

        /// <summary>
        /// Retrieves all recordings from the database.
        /// </summary>
        List<RecordingItem> GetAllRecordings(CancellationToken token);

        /// <summary>
        /// Retrieves all category tags in the database.
        /// </summary>
        List<string> GetAllCategoryTags(CancellationToken token = default);

        /// <summary>
        /// Deletes all recordings from the database.
        /// </summary>
        void DeleteAllRecordings();

        /// <summary>
        /// Removes a recording from the database.
        /// </summary>
        /// <param name="mp3Filename">The name of the recording to delete from the database</param>
        bool DeleteRecording(string mp3Filename);
    }
}
