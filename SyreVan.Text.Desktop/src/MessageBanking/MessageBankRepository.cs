/*
 * Stores message-bank recordings in a SQLite file, where each recording row is keyed by a unique
 * MP3 file name and linked to category tags through a join table. The constructor opens or
 * rebuilds the database through the base class. Each query and write method then serialises its
 * work on the one shared connection by locking _lockObject. Writes upsert recordings and
 * resynchronise their tags inside one transaction, while reads build RecordingItem objects through
 * a shared row reader. FindRecordings also filters zip-sourced results through a licence delegate
 * supplied by the caller and lists non-zip results first.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using SyreVan.Text.Phrases;

namespace SyreVan.Text.MessageBanking
{
    public class MessageBankRepository : SQLLiteRepository, IMessageBankRepository
    {
        /// <summary>
        /// Guards _connection; the private helpers RemoveRecordTags, InsertRecordTags, GetTags and
        /// the reader overload of FindRecordings take no lock and are called from methods already
        /// holding it.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Set only when the constructor had to build the schema, and cleared by the first
        /// CreateOrUpdateRecordings call.
        /// </summary>
        private bool _newDatabaseCreated;
        /// <summary>
        /// Called lazily by FindRecordings, at most once per search and only when a result comes
        /// from a zip.
        /// </summary>
        private readonly Func<SyreVan.Licence> _getZipLicence;

        public bool IsNewDatabase => _newDatabaseCreated;

        public MessageBankRepository(string fileName, Func<SyreVan.Licence> getZipLicence)
        {
            _getZipLicence = getZipLicence;

            lock (_lockObject)
            {
                _fileName = fileName;
                try
                {
                    // EnsureDatabaseExists returns true for an existing file that passed the table
                    // checks, so false means a fresh empty schema was just created, possibly after
                    // a bad file was moved to .bak.
                    _newDatabaseCreated = !EnsureDatabaseExists();
                    // Does nothing when the existence check already opened the connection;
                    // otherwise it opens it.
                    EnsureConnection();
                }
                catch (SQLiteException ex)
                {
                    // The file is moved aside, or deleted if empty, so the next construction
                    // starts from a new file, and the exception still propagates to the caller.
                    Logger.Instance.Error($"MessageBankRepository: Error creating SQLite database: {_fileName} {ex}");
                    BackupFile();
                    throw;
                }
                catch
                {
                    // Any other failure only releases the connection and leaves the file where it
                    // is.
                    CloseConnection();
                    throw;
                }
            }
        }

        public string FileName => _fileName;


        protected override IEnumerable<string> GetCreateDatabaseSQLQueries()
        {
            // Column order matters because the reader overload of FindRecordings reads SELECT *
            // results by position (0 Id, 1 Transcript, 2 TranscriptNoPunc, 5 Mp3FileName, 6
            // Label). The UNIQUE file name is what turns the INSERT OR IGNORE in
            // CreateOrUpdateRecordings into a no-op for files already stored.
            yield return @"CREATE TABLE ""Recordings"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""Transcript"" TEXT NOT NULL COLLATE NOCASE, ""TranscriptNoPunc"" TEXT NOT NULL COLLATE NOCASE, ""TranscriptNoNiqqud"" TEXT COLLATE NOCASE, " +
                " \"TranscriptNoNiqqudNoPunc\" TEXT COLLATE NOCASE, \"Mp3FileName\" TEXT NOT NULL UNIQUE, \"Label\" TEXT);";
            yield return @"CREATE UNIQUE INDEX RecordingsMp3Index ON Recordings(Mp3FileName);";
            yield return @"CREATE INDEX TranscriptIndex ON Recordings(Transcript);";
            yield return @"CREATE INDEX TranscriptNoPuncIndex ON Recordings(TranscriptNoPunc);";
            yield return @"CREATE INDEX TranscriptNoNiqqudIndex ON Recordings(TranscriptNoNiqqud);";
            yield return @"CREATE INDEX TranscriptNoNiqqudNoPuncIndex ON Recordings(TranscriptNoNiqqudNoPunc);";

            yield return @"CREATE TABLE ""CategoryTags"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,  ""Tag"" TEXT NOT NULL COLLATE NOCASE);";
            yield return @"CREATE UNIQUE INDEX CategoryTagsIndex ON CategoryTags(Tag);";

            // ON DELETE CASCADE takes effect only because CreateSQLiteConnection turns foreign
            // keys on; deleting a recording then removes its tag links.
            yield return @"CREATE TABLE ""RecordingTags"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""RecordingId"" INTEGER NOT NULL REFERENCES Recordings(Id) ON DELETE CASCADE, ""TagId"" INTEGER NOT NULL REFERENCES CategoryTags(Id));";
            yield return @"CREATE INDEX RecordingsTagsRecordingIndex ON RecordingTags(RecordingId);";
            yield return @"CREATE INDEX RecordingsTagsTagIndex ON RecordingTags(TagId);";
            // Blocks duplicate recording/tag pairs, so inserting the same tags again with INSERT
            // OR IGNORE adds nothing.
            yield return @"CREATE UNIQUE INDEX idx_twocols ON RecordingTags(RecordingId, TagId);";
            // After any RecordingTags delete, drops every category tag that no longer has a link,
            // so unused tags do not linger in GetAllCategoryTags.
            yield return @"CREATE TRIGGER ""DeleteOrphanedCategoryTags"" AFTER DELETE ON ""RecordingTags"" BEGIN DELETE FROM CategoryTags WHERE NOT EXISTS (SELECT NULL FROM RecordingTags WHERE RecordingTags.TagId = CategoryTags.Id) ; END";

        }

        /// <summary>
        /// Each query yields 1 when the named table exists; CheckIntegrity in the base class treats
        /// any other result as a bad file.
        /// </summary>
        protected override IEnumerable<string> GetIntegrityCheckQueries()
        {
            yield return "SELECT EXISTS ( SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'Recordings');";
            yield return "SELECT EXISTS ( SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'CategoryTags');";
            yield return "SELECT EXISTS ( SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'RecordingTags');";
        }

        public void DeleteAllRecordings()
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    // Tag links go with the recordings through the cascade. IsNewDatabase is not
                    // changed here.
                    command.CommandText = "DELETE FROM Recordings"; 
                    command.ExecuteNonQuery();
                }
            }
        }

        public bool DeleteRecording(string mp3Filename)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    // Matches the exact file name or any entry stored beneath a folder of that
                    // name. For input "greetings" on Windows it deletes "greetings" and
                    // "greetings\hello.mp3" but not "greetings2.mp3".
                    command.CommandText = "DELETE FROM Recordings WHERE Mp3FileName = @mp3Filename OR Mp3FileName LIKE @mp3FilenameLike ESCAPE '!'";
                    command.Parameters.AddWithValue("mp3Filename", mp3Filename);
                    // '!' is escaped first, then % and _, so the name's own characters match
                    // literally before the separator and trailing wildcard are appended. A null
                    // name throws here.
                    command.Parameters.AddWithValue("mp3FilenameLike", mp3Filename.Replace("!", "!!").Replace("%", "!%").Replace("_", "!_") + Path.DirectorySeparatorChar + "%");
                    // True when at least one row, counting folder contents, was removed.
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        public long CreateOrUpdateRecording(RecordingItem item)
        {
            // Returns the new or existing row id, or 0 when the item was skipped for a blank
            // transcript or file name.
            return CreateOrUpdateRecordings(new[] { item }).SingleOrDefault();
        }

        public IEnumerable<long> CreateOrUpdateRecordings(IEnumerable<RecordingItem> items)
        {
            List<long> ids = new List<long>();
            lock (_lockObject)
            {
                // dirty way of setting property 
                _newDatabaseCreated = false;
                
                // The whole batch shares one transaction. If a statement throws, Commit is never
                // reached and the uncommitted transaction is disposed.
                using (var transaction = _connection.BeginTransaction())
                {
                    foreach (var item in items)
                    {
                        // Items with a blank transcript or file name are skipped silently and get
                        // no id.
                        if (!string.IsNullOrWhiteSpace(item.Transcript) && !String.IsNullOrWhiteSpace(item.Mp3FileName))
                        {
                            long id = -1;
                            using (var command = _connection.CreateCommand())
                            {
                                // This upserts in one round trip. The insert is ignored when the
                                // file name already exists, the update then overwrites transcript,
                                // stripped transcript and label, and the final SELECT returns the
                                // row id in either case. The niqqud columns are not written here.
                                command.CommandText =  "INSERT OR IGNORE INTO Recordings (Transcript, TranscriptNoPunc, Mp3FileName, Label) VALUES (@Transcript, @textWithoutPunctuation, @Mp3FileName, @Label);"
                                                       + "UPDATE Recordings SET Transcript = @Transcript, " + 
                                                       "    TranscriptNoPunc = @textWithoutPunctuation, " + 
                                                       "    Label = @Label WHERE  Mp3FileName =  @Mp3FileName;";
                                command.CommandText += "SELECT Id FROM Recordings WHERE Mp3FileName =  @Mp3FileName;";
                                command.Parameters.AddWithValue("Transcript", item.Transcript);
                                command.Parameters.AddWithValue("Mp3FileName", item.Mp3FileName);
                                command.Parameters.AddWithValue("Label", item.Label);
                                command.Parameters.AddWithValue("textWithoutPunctuation", item.TranscriptNoPunctuation);

                                id = (long)command.ExecuteScalar();
                            }
                            if (id != -1)
                            {
                                // New tags are linked before the sync below, so the links they
                                // already have are kept.
                                if (item.CategoryTags?.Any()==true)
                                {
                                    InsertRecordTags(item.CategoryTags, id);
                                }

                                // Reads the tags now linked, both old and just inserted, and
                                // unlinks each one the item no longer lists. A null tag list
                                // unlinks them all.
                                var existingTagsForRecord = GetTags((int)id).ToList();
                                RemoveRecordTags(existingTagsForRecord.Except(item.CategoryTags ?? Enumerable.Empty<string>()), id);

                                // Ids follow the input order of the accepted items only, so there
                                // can be fewer ids than items passed in.
                                ids.Add(id);
                            }
                        }
                    }
                    transaction.Commit();
                }
            }

            return ids;
        }

        private void RemoveRecordTags(IEnumerable<string> toDelete, long recordingId)
        {
            // Deletes link rows only, and the orphan trigger then removes tags left unused. This
            // runs inside the caller's lock and transaction.
            if (!toDelete.Any()) return;

            // get all category tags 
            using (var command = _connection.CreateCommand())
            {
                var tags = toDelete.ToList();
                var tagParameters = new List<string>();
                for (int i = 0; i < tags.Count; i++)
                {
                    command.Parameters.AddWithValue($"Tag{i}", tags[i]);
                    tagParameters.Add($"@Tag{i}");
                }
                // Uses one numbered parameter per tag, so two tags give "IN (@Tag0,@Tag1)" and the
                // tag values stay out of the SQL text.
                var inSentence = "SELECT Id FROM CategoryTags WHERE Tag IN (" + string.Join(",", tagParameters) + ")";
                command.CommandText = @"DELETE from RecordingTags WHERE RecordingId = @RecordingId AND TagId IN (" + inSentence + ")";
                command.Parameters.AddWithValue("RecordingId", recordingId);
                command.ExecuteNonQuery();
            }
        }

        private void InsertRecordTags(IEnumerable<string> categoryTags, long recordingId)
        {
            var tags = categoryTags.ToList();
            using (var command = _connection.CreateCommand())
            {

                // Bulk insert the tags
                StringBuilder bulkTags = new StringBuilder();
                StringBuilder bulkRecordTags = new StringBuilder();

                for (int i = 0; i < tags.Count; i++)
                {
                    var parameter = new SQLiteParameter($"Tag{i}");
                    parameter.Value = tags[i];
                    command.Parameters.Add(parameter);

                    // Every tag insert comes before any link insert in one multi-statement
                    // command, so each link's subselect finds its tag id. Duplicate tags or links
                    // are ignored by the unique indexes.
                    bulkTags.AppendFormat("INSERT OR IGNORE INTO CategoryTags(Tag) VALUES(@Tag{0});", i);
                    bulkRecordTags.AppendFormat("INSERT OR IGNORE INTO RecordingTags (RecordingId, TagId) VALUES (@RecordId, (SELECT Id FROM CategoryTags WHERE Tag = @Tag{0}));", i);
                }

                // The single @RecordId parameter is shared by every link statement.
                command.Parameters.AddWithValue("RecordId", recordingId);
                command.CommandText = bulkTags.ToString() + bulkRecordTags;// should contain no "go" statements this should do each insert and pick on the next.
                command.ExecuteNonQuery();
            }
        }

        public List<RecordingItem> FindRecordings(string text, CancellationToken token)
        {
            List<RecordingItem> recordings;
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    // Strips ignored diacritics, punctuation and repeated spaces so the input can
                    // be compared with the punctuation-free column.
                    text = Characters.RemoveIgnoredDiacritics(text, false);
                    text = RecordingItem.RemovePunctuation(text);
                    text = RecordingItem.ReplaceMultipleSpaces(text);

                    // The stored TranscriptNoPunc is the pattern, so a row matches when its
                    // transcript occurs inside the search text. Searching "please call my mum now"
                    // returns a recording whose transcript is "call my mum".
                    command.CommandText = "SELECT * FROM Recordings WHERE @TranscriptNoPunc LIKE '%'||TranscriptNoPunc||'%';";
                    command.Parameters.AddWithValue("TranscriptNoPunc", "%" + text + "%");

                    recordings = FindRecordings(command, token);
                }
            }

            // Stays null until the first zip-sourced result, so the licence delegate runs at most
            // once per call and not at all when nothing comes from a zip.
            bool? hasZipLicense = default(bool?);
            var recordsToRemove = new List<RecordingItem>();

            foreach (var recordingItem in recordings)
            {
                if (recordingItem.IsInZip)
                {
                    // If this record comes from a zip, we need to check if we can safely display it. (e.g. trial, esp, unlock etc..)
                    if (!hasZipLicense.HasValue)
                    {
                        var checkLicence = _getZipLicence();
                        // Zip results are kept only when the state is TrialTimeExpired,
                        // UnlockTimeExpired or EvaluationTimeExpired; any other state removes
                        // every zip result.
                        hasZipLicense = (checkLicence.LicenceState == LicenceStates.TrialTimeExpired || checkLicence.LicenceState == LicenceStates.UnlockTimeExpired || checkLicence.LicenceState == LicenceStates.EvaluationTimeExpired);
                    }

                    if (hasZipLicense == false)
                    {
                        recordsToRemove.Add(recordingItem);
                    }
                }
            }

            // Except also drops duplicates under RecordingItem's equality. OrderBy puts false
            // before true and is stable, so database results come before zip results, each group
            // in its original order.
            return recordings.Except(recordsToRemove).OrderBy(r=>r.IsInZip).ToList(); // Search is first priority always - solved by ordering
        }

        public List<RecordingItem> FindRecordingsWithWildcard(string text, CancellationToken token)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM Recordings WHERE Transcript LIKE @Transcript ORDER BY Transcript ASC";
                    // The text is not escaped, so any % or _ it contains acts as a LIKE wildcard.
                    // Results are sorted by transcript.
                    command.Parameters.AddWithValue("Transcript", "%" + text.ToLowerInvariant() + "%");
                    return FindRecordings(command, token);
                }
            }
        }

        public List<RecordingItem> GetAllRecordings(CancellationToken token)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM Recordings ORDER BY Transcript ASC";
                    return FindRecordings(command, token);
                }
            }
        }

        /// <summary>
        /// Shared row reader that depends on the SELECT * column positions from the create script
        /// and passes the GetTags method itself into each RecordingItem. Cancellation stops reading
        /// and returns the rows read so far instead of throwing.
        /// </summary>
        private List<RecordingItem> FindRecordings(SQLiteCommand command, CancellationToken token)
        {
            List<RecordingItem> recordings = new List<RecordingItem>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read() && !token.IsCancellationRequested)
                {
                    recordings.Add(
                        new RecordingItem(
                            reader.GetInt32(0),
                            reader.GetString(1),
                            reader.GetString(2),
                            reader.GetString(5),
                            GetTags, reader.GetStringOrDefault(6))
                    );
                }
            }
            return recordings;
        }

        /// <summary>
        /// Returns the tag names for one recording in no particular order; it takes no lock and no
        /// cancellation token.
        /// </summary>
        private IEnumerable<string> GetTags(int recordingId)
        {
            List<string> retVal = new List<string>();
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT Tag FROM CategoryTags INNER JOIN RecordingTags ON CategoryTags.Id = RecordingTags.TagId  WHERE RecordingTags.RecordingId = @RecordingId";
                command.Parameters.AddWithValue("RecordingId", recordingId);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var text = reader.GetString(0);
                        retVal.Add(text);
                    }
                }
            }
            return retVal;
        }

        public List<string> GetAllCategoryTags(CancellationToken token)
        {
            lock (_lockObject)
            {
                List<string> retVal = new List<string>();
                using (var command = _connection.CreateCommand())
                {
                    // No ORDER BY, so tags come back in table order, and cancellation returns a
                    // partial list.
                    command.CommandText = "SELECT Tag FROM CategoryTags";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read() && !token.IsCancellationRequested)
                        {
                            var text = reader.GetString(0);
                            retVal.Add(text);
                        }
                    }
                }
                return retVal;
            }
        }

        public List<RecordingItem> FindRecordingsByCategory(string category, CancellationToken token = default)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    // The tag comparison uses the column's NOCASE collation, so category matching
                    // ignores ASCII case. Results are sorted by transcript.
                    command.CommandText = "SELECT * FROM Recordings WHERE Id IN " +
                            "(SELECT RecordingTags.RecordingId FROM RecordingTags " +
                            "INNER JOIN CategoryTags ON RecordingTags.TagId = CategoryTags.Id WHERE CategoryTags.Tag = @Tag) ORDER BY Transcript ASC";
                    command.Parameters.Add(new SQLiteParameter("Tag", category));
                    return FindRecordings(command, token);
                }
            }
        }
    }
}
