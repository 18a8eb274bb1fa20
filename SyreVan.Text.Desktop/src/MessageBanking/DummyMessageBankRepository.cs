/*
 * No-op implementation of IMessageBankRepository that keeps no data: every lookup returns a new
 * empty list or sequence, the create calls return 0 or no ids, deletes change nothing,
 * DeleteRecording reports false and IsNewDatabase is always false. Callers can use it in place of
 * the SQLite-backed repository without any file being opened.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using SyreVan.Text.Phrases;

namespace SyreVan.Text.MessageBanking
{
    public class DummyMessageBankRepository : IMessageBankRepository
    {
        public string FileName => "";

        public bool IsNewDatabase => false;

        public long CreateOrUpdateRecording(RecordingItem item)
        {
            return 0;
        }

        public IEnumerable<long> CreateOrUpdateRecordings(IEnumerable<RecordingItem> items)
        {
            return Enumerable.Empty<long>();
        }

        public void DeleteAllRecordings()
        {
        }

        public bool DeleteRecording(string mp3Filename)
        {
            return false;
        }

        public void Dispose()
        {
        }

        public List<RecordingItem> FindRecordings(string transcript, CancellationToken token)
        {
            // A new list is returned on every call, so a caller that adds to the result never
            // affects later calls.
            return new List<RecordingItem>();
        }

        public List<RecordingItem> FindRecordingsByCategory(string category, CancellationToken token = default)
        {
            return new List<RecordingItem>();
        }

        public List<RecordingItem> FindRecordingsWithWildcard(string text, CancellationToken token)
        {
            return new List<RecordingItem>();
        }

        public List<string> GetAllCategoryTags(CancellationToken token)
        {
            return new List<string>();
        }

        public List<RecordingItem> GetAllRecordings(CancellationToken token)
        {
            return new List<RecordingItem>();
        }
    }
}
