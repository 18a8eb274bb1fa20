/*
 * Keeps a per-language, in-memory cache of the user's message-bank recordings that are not inside
 * the zip, keyed by MP3 file name, with each recording paired with optional FileData.
 * GetCachedRepository loads a language's map from the repository the first time it is asked for.
 * After that, AddRecording and RemoveRecording change only that map, and the shown code never
 * reloads it. GetFilteredCachedRecordings runs a repository wildcard search and keeps only the
 * hits still present in the cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;

public class CachedRepository
{
    #region Fields

    private Dictionary<string, Dictionary<string, RecordingStreamItem>> _cachedRepositories;

    #endregion

    #region Methods

    public void AddRecording(string language, RecordingItem item, FileData data = null)
    {
        var repository = GetCachedRepository(language);
        // Indexer assignment replaces an entry with the same MP3 name instead of throwing, as Add
        // would.
        repository[item.Mp3FileName] = new RecordingStreamItem(item, data);
    }

    public void RemoveRecording(string language, string mp3FileName)
    {
        var repository = GetCachedRepository(language);
        repository.Remove(mp3FileName);
    }

    public IEnumerable<RecordingStreamItem> GetFilteredCachedRecordings(string searchText, string language)
    {
        return GridApp.GetUserMessageBankRepository(GridApp.Locales[language])
            .FindRecordingsWithWildcard(
                searchText, 
                CancellationToken.None)
            .Where(x => !x.IsInZip)
            .Select(x =>
            {
                // Hits that are missing from the cache, for example ones taken out through
                // RemoveRecording, map to null and are dropped by the final Where. Such a
                // recording stays hidden even while the repository still returns it.
                if (!GetCachedRepository(language).ContainsKey(x.Mp3FileName))
                {
                    return null;
                }

                return GetCachedRepository(language)[x.Mp3FileName];
            })
            .Where(x => x != null);
    }

    /// <summary>
    /// Counts the set the cache leaves out, the recordings inside the zip, and asks the repository
    /// again on each call.
    /// </summary>
    public int GetVoiceBankRecordingsCount(string language)
    {
        return GridApp.GetUserMessageBankRepository(GridApp.Locales[language])
            .GetAllRecordings(CancellationToken.None).Count(m => m.IsInZip);
    }

    public Dictionary<string, RecordingStreamItem> GetCachedRepository(string language)
    {
        if (_cachedRepositories == null)
        {
            _cachedRepositories = new Dictionary<string, Dictionary<string, RecordingStreamItem>>();
        }

        if (!_cachedRepositories.ContainsKey(language))
        {
            // Built only on first request for a language. ToDictionary throws if two non-zip
            // recordings share an MP3 file name.
            _cachedRepositories[language] = GridApp
                .GetUserMessageBankRepository(GridApp.Locales[language])
                .GetAllRecordings(CancellationToken.None)
                .Where(x => !x.IsInZip)
                .Select(x => new RecordingStreamItem(x,null))
                .ToDictionary(k => k.Item.Mp3FileName);
        }

        return _cachedRepositories[language];
    }

    #endregion
}
