/*
 * Stores typed sentences as phrases in a SQLite database and ranks them as suggestions.
 * FindOrCreatePhrases splits text into sentences, deletes single-use phrases that a new sentence
 * extends, then finds or inserts each sentence across Phrases, PhraseWords and PhraseSymbols and
 * logs a PhraseHistory row with its time and location. GetSuggestions builds a chain of temporary
 * tables from predictor search terms, word matches, usage frequency and optional distance,
 * rescales and sums those weights, and returns the top phrases. With no current sentence or no
 * search terms it falls back to ordering by location, recency and text. The query and update
 * methods serialize their work on the one connection through a shared lock object, and
 * construction brings the schema to RequiredDatabaseVersion before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.Collections.Generic;
using SyreVan.Globalization;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Xml.Serialization;

namespace SyreVan.Text.Phrases
{
    /// <summary>
    /// Keeps phrase text, words, embedded image data and usage history in one SQLite file, using
    /// the _connection and _fileName supplied by SQLLiteRepository.
    /// </summary>
    public class PhraseRepository : SQLLiteRepository, IPhraseRepository
    {
        /// <summary>
        /// Target schema version for RunMigrations, which steps the stored version up or down until
        /// it equals this value.
        /// </summary>
        internal static int RequiredDatabaseVersion = 3;

        /// <summary>
        /// Passed unchanged to the DISTANCE_WEIGHT and DISTANCE_THRESHOLD database functions as
        /// their threshold argument.
        /// </summary>
        private const double DistanceThreshold = 500;

        /// <summary>
        /// Guards every multi-statement sequence on the shared connection; Monitor locks are
        /// reentrant, so DeletePhrase and PopulateDataSymbols can lock again from inside a locked
        /// method.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// When true, FindOrCreatePhrase overwrites the stored Content of an existing matching
        /// phrase with the newly serialized text.
        /// </summary>
        public bool Updateable;

        /// <summary>
        /// A row from FindMostRecentlyUsedPhrase describing a phrase logged at the latest earlier
        /// history timestamp.
        /// </summary>
        private class RecentlyUsedPhrase
        {
            public int Id { get; set; }

            public string Text { get; set; }

            /// <summary>
            /// Text with surrounding whitespace and sentence punctuation removed, so "hello there."
            /// becomes "hello there" for prefix matching.
            /// </summary>
            public string TrimmedText { get; set; }

            /// <summary>
            /// Number of PhraseHistory rows for the phrase; a value of 1 marks a phrase recorded
            /// only once.
            /// </summary>
            public int UsageCount { get; set; }
        }

        #region Construction / Destruction

        /// <summary>
        /// RunMigrations must come last because it queries __Migrations through the connection that
        /// the two calls before it prepare.
        /// </summary>
        public PhraseRepository(string fileName)
        {
            _fileName = fileName;
            EnsureDatabaseExists();
            EnsureConnection();
            RunMigrations();
        }

        #endregion

        #region Properties

        public string FileName => _fileName;

        /// <summary>
        /// Sentences with fewer words than this are skipped when phrases are recorded; the default
        /// 0 keeps every sentence.
        /// </summary>
        public int MinimumWordsInPhrase { get; set; }

        #endregion

        #region Overrides / Abstract implementations

        /// <summary>
        /// Creates only the __Migrations version table; the phrase tables come from the migration
        /// steps run by RunMigrations.
        /// </summary>
        protected override IEnumerable<string> GetCreateDatabaseSQLQueries()
        {
            yield return @"CREATE TABLE ""__Migrations"" (""Id"" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ""Version"" INTEGER NOT NULL)";
        }

        /// <summary>
        /// Each query returns 1 when the named table exists in sqlite_master, covering the three
        /// tables the phrase queries depend on.
        /// </summary>
        protected override IEnumerable<string> GetIntegrityCheckQueries()
        {
            yield return "SELECT EXISTS ( SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'Phrases');";
            yield return "SELECT EXISTS ( SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'PhraseWords');";
            yield return "SELECT EXISTS ( SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'PhraseHistory');";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Records the text as used now, with a location callback that returns SpaceTimeMarker's
        /// default value.
        /// </summary>
        public IEnumerable<long> FindOrCreatePhrases(TextBase text)
        {
            return FindOrCreatePhrases(text, DateTime.UtcNow, () =>default);
        }

        /// <summary>
        /// Returns one phrase id per qualifying sentence, in sentence order; an id can repeat when
        /// two sentences lowercase and trim to the same text.
        /// </summary>
        public IEnumerable<long> FindOrCreatePhrases(TextBase text, DateTime timestamp, Func<SpaceTimeMarker> getLocationCallback)
        {
            // Blank text records nothing and yields an empty sequence.
            if (string.IsNullOrWhiteSpace(text.Text))
            {
                return Enumerable.Empty<long>();
            }

            // Filtering happens before the lock, so both loops below see only sentences with at
            // least MinimumWordsInPhrase words.
            var sentences = text.SplitIntoSentences()
                .Where(x => Phrase.GetWords(x.Text).Count() >= MinimumWordsInPhrase)
                .ToList();

            // The callback runs once, outside the lock, and every sentence from this call shares
            // the same location.
            var location = getLocationCallback();

            lock (_lockObject)
            {
                // Collects phrases from the immediately preceding history timestamp that a current
                // sentence extends, without duplicates by Id.
                var altered = new List<RecentlyUsedPhrase>();

                foreach (var sentence in sentences)
                {
                    var plainText = sentence.Text.ToLowerInvariant().Trim();

                    // Looks for a phrase logged just before this timestamp whose trimmed text is a
                    // strict prefix of this sentence, for example "hello there" when "hello there
                    // friend" is now typed.
                    var phrase = FindMostRecentlyUsedPhrase(plainText, timestamp);
                    // If we've finished typing a phrase that was just in our database, 
                    if (phrase != null
                        // Exclude phrases if they are also in our current text
                        && !sentences.Any(x => x.Text.ToLowerInvariant().Trim().Equals(phrase.Text))
                        // Also exclude duplications
                        && altered.All(x => x.Id != phrase.Id)
                        )
                    {
                        altered.Add(phrase);
                    }
                }

                // Only phrases used once are deleted; a prefix phrase with two or more history
                // rows stays as its own phrase.
                foreach (var item in altered)
                {
                    // If we're adding to a phrase we only recently created, we delete it. We don't
                    // want to end up with a bunch of useless partial phrases.
                    if (item.UsageCount == 1)
                    {
                        DeletePhrase(item.Id);
                    }
                }

                // Each sentence is matched or inserted and then logged, so a history row always
                // refers to the id being returned.
                var ids = new List<long>();

                foreach (var sentence in sentences)
                {
                    var id = FindOrCreatePhrase(sentence);
                    RecordPhraseUsage(id, timestamp, location);
                    ids.Add(id);
                }

                return ids;
            }
        }

        /// <summary>
        /// Returns the id of the phrase whose lowercased, trimmed text equals this sentence's,
        /// inserting the phrase, its words and its data symbols when none exists.
        /// </summary>
        private long FindOrCreatePhrase(TextBase text)
        {
            var plainText = text.Text.ToLowerInvariant().Trim();

            using (var finder = _connection.CreateCommand())
            {
                // MIN(Id) yields NULL, read as DBNull, when nothing matches, and otherwise the
                // oldest matching row.
                finder.CommandText = "SELECT MIN(Id) FROM Phrases WHERE Text LIKE @Text ESCAPE '\\' LIMIT 1";
                // Escaping backslash first, then % and _, makes LIKE an exact comparison:
                // "50%_off" is sent as "50\%\_off".
                finder.Parameters.AddWithValue("Text", plainText.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_"));
                var result = finder.ExecuteScalar();
                if (result != DBNull.Value)
                {
                    // Only the serialized Content is replaced; Text, PhraseWords and PhraseSymbols
                    // for the existing row are left as they were.
                    if(Updateable)
                    {
                        using (var updater = _connection.CreateCommand())
                        {
                            updater.CommandText = @"UPDATE Phrases SET Content = @Content WHERE Id LIKE @PhraseID";
                            updater.Parameters.AddWithValue("Content", SerializationHelper.Serialize(text));
                            updater.Parameters.AddWithValue("PhraseID", (long)result);
                            updater.ExecuteNonQuery();
                        }
                    }
                    return (long)result;
                }
            }

            // The renaming below runs only when a new row is inserted; the update branch above
            // serializes the text as given.
            var dataSymbols = text.GetChildren<SymbolRun>()
                .Where(s => s.Symbol is DataSymbol)
                .ToList();

            var index = 0;

            foreach (var symbol in dataSymbols)
            {
                var dataSymbol = (DataSymbol)symbol.Symbol;
                // Each data symbol is renamed by position while keeping its extension, so
                // "cat.png" as the first symbol becomes "0.png"; a name without an extension
                // becomes just "0".
                var newDataSymbol = new DataSymbol(dataSymbol.ImageData, index + Path.GetExtension(dataSymbol.PictureReference));
                symbol.Symbol = newDataSymbol;
                index++;
            }

            // Content is serialized after the renaming, so it refers to the index-based names
            // stored in PhraseSymbols below.
            using (var insertPhrase = _connection.CreateCommand())
            {
                insertPhrase.CommandText = "INSERT INTO Phrases (Content, Text) VALUES (@Content, @Text)";
                insertPhrase.Parameters.AddWithValue("Content", SerializationHelper.Serialize(text));
                insertPhrase.Parameters.AddWithValue("Text", plainText);
                insertPhrase.ExecuteNonQuery();
            }

            long phraseId;

            // last_insert_rowid belongs to the connection, and the caller's lock keeps the
            // preceding INSERT as the most recent one.
            using (var getPhraseId = _connection.CreateCommand())
            {
                getPhraseId.CommandText = @"SELECT last_insert_rowid()";
                phraseId = (long)getPhraseId.ExecuteScalar();
            }

            // One PhraseWords row per word; GetSuggestions joins these rows against the search
            // terms.
            foreach (var word in Phrase.GetWords(plainText))
            {
                using (var insertPhraseWord = _connection.CreateCommand())
                {
                    insertPhraseWord.CommandText = "INSERT INTO PhraseWords (PhraseId, Word) VALUES (@PhraseId, @Word)";
                    insertPhraseWord.Parameters.AddWithValue("PhraseId", phraseId);
                    insertPhraseWord.Parameters.AddWithValue("Word", word);
                    insertPhraseWord.ExecuteNonQuery();
                }
            }

            // The stored Filename is the renamed reference, which PopulateDataSymbols later
            // matches against a run's Image.
            foreach (var symbol in dataSymbols)
            {
                var dataSymbol = (DataSymbol)symbol.Symbol;
                using (var insertPhraseSymbol = _connection.CreateCommand())
                {
                    insertPhraseSymbol.CommandText = "INSERT INTO PhraseSymbols (PhraseId, Filename, Data) VALUES (@PhraseId, @Filename, @Data)";
                    insertPhraseSymbol.Parameters.AddWithValue("PhraseId", phraseId);
                    insertPhraseSymbol.Parameters.AddWithValue("Filename", dataSymbol.PictureReference);
                    insertPhraseSymbol.Parameters.AddWithValue("Data", dataSymbol.ImageData);
                    insertPhraseSymbol.ExecuteNonQuery();
                }
            }

            return phraseId;
        }

        /// <summary>
        /// Returns the longest candidate among phrases logged at the greatest history timestamp
        /// strictly earlier than the given one, or null when none of them is a prefix of plainText.
        /// </summary>
        private RecentlyUsedPhrase FindMostRecentlyUsedPhrase(string plainText, DateTime timestamp)
        {
            using (var command = _connection.CreateCommand())
            {
                // Every phrase sharing that single latest earlier timestamp is returned, which
                // covers all sentences recorded by one FindOrCreatePhrases call, since they share
                // a timestamp.
                command.CommandText =
                    @"SELECT Id, Text, (SELECT COUNT(*) FROM PhraseHistory PH where PH.PhraseId = P.Id) AS UsageCount FROM Phrases P WHERE Id IN (SELECT PhraseId FROM PhraseHistory WHERE Timestamp = (SELECT MAX(Timestamp) FROM PhraseHistory WHERE Timestamp < @Timestamp LIMIT 1))";

                command.Parameters.AddWithValue("Timestamp", timestamp.Ticks);

                var results = new List<RecentlyUsedPhrase>();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        results.Add(new RecentlyUsedPhrase
                        {
                            Id = reader.GetInt32(0),
                            Text = reader.GetString(1),
                            TrimmedText = reader.GetString(1).Trim().Trim(Characters.SentencePunctuation),
                            UsageCount = reader.GetInt32(2)
                        });
                    }
                }

                // Sometimes searches will overflow into adjacent symbols. Check search results to see
                // if they partial match our original query.
                var matchingResults = results.Where(x => plainText.StartsWith(x.TrimmedText) && !plainText.Equals(x.Text)).ToList();

                // Returning null tells FindOrCreatePhrases there is nothing to consider for
                // deletion.
                if (!matchingResults.Any())
                {
                    return null;
                }

                // Longest text wins, so with candidates "hi" and "hi there" for "hi there you" the
                // second is chosen.
                return MaxBy(matchingResults, x => x.Text.Length);
            }
        }

        /// <summary>
        /// Returns the first element with the largest key; the caller checks for at least one
        /// element before calling, so the empty-sequence exception is not reached from here.
        /// </summary>
        private static TSource MaxBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence was empty");
                }
                var max = sourceIterator.Current;
                var maxKey = selector(max);
                while (sourceIterator.MoveNext())
                {
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);
                    // Strictly greater keeps the earlier element on ties, so keys 5, 8, 8 select
                    // the first 8.
                    if (Comparer<TKey>.Default.Compare(candidateProjected, maxKey) > 0)
                    {
                        max = candidate;
                        maxKey = candidateProjected;
                    }
                }
                return max;
            }
        }

        /// <summary>
        /// Ranks phrases by rescaled term-match, usage-frequency and optional distance weights held
        /// in temporary tables, returning at most count phrases; cancellation throws
        /// OperationCanceledException between steps and while reading.
        /// </summary>
        public IEnumerable<Phrase> GetSuggestions(TextContext textContext, SpaceTimeMarker location, IPredictor predictor, int count, CancellationToken cancellationToken)
        {
            lock (_lockObject)
            {
                try
                {
                    // No current sentence means no terms to match, so the ranking falls back to
                    // history ordering.
                    if (string.IsNullOrWhiteSpace(textContext.CurrentSentence))
                    {
                        return GetDefaultSuggestions(location, count, cancellationToken);
                    }

                    // The calculator turns the predictor and context into words with
                    // probabilities, some flagged for prefix matching.
                    var searchTerms = SearchTermProbabilityCalculator.GetProbabilities(predictor, textContext).ToList();
                    if (!searchTerms.Any())
                    {
                        return GetDefaultSuggestions(location, count, cancellationToken);
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    // Builds one UNION of parameterised rows; two terms give "SELECT @Word0 Word,
                    // @Weight0 Weight2 UNION SELECT @Word1 Word, @Weight1 Weight2", and UNION
                    // drops rows identical in both word and weight.
                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "DROP TABLE IF EXISTS _SearchTerms";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "CREATE TEMP TABLE _SearchTerms AS";

                        bool first = true;
                        int parameterCounter = 0;

                        foreach (var term in searchTerms)
                        {
                            if (!first)
                            {
                                cmd.CommandText += " UNION";
                            }

                            cmd.CommandText += string.Format(" SELECT @Word{0} Word, @Weight{0} Weight2", parameterCounter);
                            // A partial term gets a trailing %, so "hel" becomes "hel%" and later
                            // matches words such as "hello" through LIKE.
                            cmd.Parameters.AddWithValue("Word" + parameterCounter, (term.UsePartialWordMatch) ? term.Text + "%" : term.Text);
                            cmd.Parameters.AddWithValue("Weight" + parameterCounter, term.Probability);

                            first = false;
                            parameterCounter++;
                        }

                        cmd.ExecuteNonQuery();
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "DROP TABLE IF EXISTS _MatchedTerms";
                        cmd.ExecuteNonQuery();

                        // A phrase's term weight is the sum over every matching pair of word row
                        // and term, so a phrase containing "hello" and "the" with weights 0.7 and
                        // 0.3 scores 1.0; sums of zero or below are dropped.
                        cmd.CommandText = @"
                            CREATE TEMP TABLE _MatchedTerms AS 
                            SELECT PW.PhraseId AS PhraseId, SUM(ST.Weight2) AS Weight 
                            FROM PhraseWords PW 
                            INNER JOIN _SearchTerms ST ON PW.Word LIKE ST.Word
                            GROUP BY PW.PhraseId 
                            HAVING Weight > 0";
                        cmd.ExecuteNonQuery();
                    }

                    // Rescaling to -0.5 to 0.5 lets a weak term match lower a phrase's final rank
                    // while a strong one raises it.
                    NormaliseWeights("_MatchedTerms", -0.5, 0.5);

                    cancellationToken.ThrowIfCancellationRequested();

                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "DROP TABLE IF EXISTS _UsageFrequencyWeights";
                        cmd.ExecuteNonQuery();

                        var now = DateTime.UtcNow;

                        // Only phrases that matched a term get a usage row; each history row
                        // contributes the USAGE_FREQUENCY_WEIGHT of its age in ticks, summed per
                        // phrase.
                        cmd.CommandText = @"
                            CREATE TEMP TABLE _UsageFrequencyWeights AS 
                            SELECT PhraseId, SUM(USAGE_FREQUENCY_WEIGHT(@Now - Timestamp)) AS Weight
                            FROM PhraseHistory PH 
                            WHERE PH.PhraseId IN (SELECT PhraseId FROM _MatchedTerms)
                            GROUP BY PhraseId";

                        cmd.Parameters.AddWithValue("Now", now.Ticks);
                        cmd.ExecuteNonQuery();
                    }

                    // Usage weights are rescaled to 0.1 to 0.5, so any phrase with history gains
                    // at least 0.1.
                    NormaliseWeights("_UsageFrequencyWeights", 0.1, 0.5);

                    cancellationToken.ThrowIfCancellationRequested();

                    // An unknown location skips the distance table, and the clause below leaves it
                    // out of the sum.
                    if (!location.IsUnknown)
                    {
                        using (var cmd = _connection.CreateCommand())
                        {
                            cmd.CommandText = "DROP TABLE IF EXISTS _DistanceWeights";
                            cmd.ExecuteNonQuery();

                            // One DISTANCE_WEIGHT value per phrase, computed from its history
                            // coordinates against the current location and DistanceThreshold; this
                            // table is not rescaled.
                            cmd.CommandText = @"
                                CREATE TEMP TABLE _DistanceWeights AS 
                                SELECT PhraseId, DISTANCE_WEIGHT(Latitude, Longitude, @CurrentLatitude, @CurrentLongitude, @DistanceThreshold) AS Weight
                                FROM PhraseHistory PH
                                WHERE PH.PhraseId IN (SELECT PhraseId FROM _MatchedTerms)
                                GROUP BY PhraseId";

                            cmd.Parameters.AddWithValue("CurrentLatitude", location.Latitude);
                            cmd.Parameters.AddWithValue("CurrentLongitude", location.Longitude);
                            cmd.Parameters.AddWithValue("DistanceThreshold", DistanceThreshold);
                            cmd.ExecuteNonQuery();
                        }
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    var results = new List<Phrase>();

                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "DROP TABLE IF EXISTS _AllWeights";
                        cmd.ExecuteNonQuery();

                        // Switches the distance rows into the UNION ALL only when _DistanceWeights
                        // was built in this call.
                        var distanceWeightsClause = (!location.IsUnknown) ? "UNION ALL SELECT PhraseId, Weight FROM _DistanceWeights" : string.Empty;

                        // Rank calculation
                        // -0.5 ... 0.5 (term match weighting)
                        // +0.1 ... 0.5 (usage frequency weighting)
                        // +??? ... 1.0 (distance weighting)
                        cmd.CommandText = string.Format(@"
                            CREATE TEMP TABLE _AllWeights ('PhraseId' INTEGER PRIMARY KEY NOT NULL, 'Weight' FLOAT);
                            CREATE INDEX idx_weight  ON _AllWeights (Weight);
                            INSERT INTO _AllWeights 
                            SELECT PhraseId,  SUM(Weight) AS Weight FROM (
                                -- Term weighting.
                                SELECT PhraseId, Weight FROM _MatchedTerms

                                {0}

                                UNION ALL

                                -- Usage frequency weighting.
                                SELECT PhraseId, Weight FROM _UsageFrequencyWeights
                            )                       
                            GROUP BY PhraseId;

                            SELECT PhraseId, P.Content, Weight FROM _AllWeights
                            INNER JOIN Phrases P on P.Id = PhraseId
                            ORDER BY Weight DESC
                            LIMIT @Limit;", distanceWeightsClause);

                        // count caps the result; ties in Weight have no fixed order because ORDER
                        // BY sorts only on Weight.
                        cmd.Parameters.AddWithValue("Limit", count);
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                // The usage-count argument is 0 and the weight argument is the
                                // summed rank; PopulateDataSymbols is handed over so image data
                                // can be filled in later.
                                results.Add(new Phrase(reader.GetInt32(0), reader.GetString(1), 0, reader.GetDouble(2), PopulateDataSymbols));
                            }
                        }
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    return results;
                }
                finally
                {
                    // Runs on every exit, including the early default-suggestion returns,
                    // exceptions and cancellation, so no temporary table survives to the next
                    // call; DROP IF EXISTS makes each drop harmless when that table was never
                    // built.
                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "DROP TABLE IF EXISTS _DistanceWeights";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "DROP TABLE IF EXISTS _UsageFrequencyWeights";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "DROP TABLE IF EXISTS _MatchedTerms";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "DROP TABLE IF EXISTS _SearchTerms";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "DROP TABLE IF EXISTS _AllWeights";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Fills symbol runs that have an Image name but no Symbol with the bytes stored in
        /// PhraseSymbols for that phrase.
        /// </summary>
        private void PopulateDataSymbols(TextBase content, int phraseId)
        {
            lock (_lockObject)
            {
                var symbolRuns = content.GetChildren<SymbolRun>().ToList();
                // Content without such an unresolved run needs no database read.
                if (!symbolRuns.Any(x => x.Symbol == null && x.Image != null))
                {
                    return;
                }

                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = @"SELECT Filename, Data FROM PhraseSymbols WHERE PhraseId = @PhraseId";

                    command.Parameters.AddWithValue("PhraseId", phraseId);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var filename = reader.GetString(0);
                            // Matches by stored filename; First throws InvalidOperationException
                            // when a stored filename has no run with that Image.
                            var run = symbolRuns.First(x => x.Image == filename);
                            run.Symbol = new DataSymbol((byte[])reader.GetValue(1), run.Image);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders every phrase with history by its DISTANCE_THRESHOLD result descending, then by
        /// its latest use, then alphabetically by text, taking the first count rows.
        /// </summary>
        private IEnumerable<Phrase> GetDefaultSuggestions(SpaceTimeMarker location, int count, CancellationToken cancellationToken)
        {
            using (var command = _connection.CreateCommand())
            {
                var now = DateTime.UtcNow;

                // The inner query groups history per phrase, so UsageCount is that phrase's number
                // of history rows and Timestamp its latest tick value.
                command.CommandText = 
                    @"
                    SELECT Phrases.Id, Content, UsageCount 
                    FROM (
                        SELECT PhraseId as Id, COUNT(*) AS UsageCount, MAX(Timestamp) AS Timestamp,
                            DISTANCE_THRESHOLD(Latitude, Longitude, @CurrentLatitude, @CurrentLongitude, @DistanceThreshold) AS IsHere
                        FROM PhraseHistory 
                        GROUP BY PhraseId
                        ) Stats
                    INNER JOIN Phrases ON Phrases.Id = Stats.Id
                    ORDER BY IsHere DESC, Timestamp DESC, Text ASC
                    LIMIT @Limit";

                command.Parameters.AddWithValue("Now", now.Ticks);
                command.Parameters.AddWithValue("CurrentLatitude", location.Latitude);
                command.Parameters.AddWithValue("CurrentLongitude", location.Longitude);
                command.Parameters.AddWithValue("DistanceThreshold", DistanceThreshold);
                command.Parameters.AddWithValue("Limit", count);

                // FindPhrases reads the rows into a list, so the command can be disposed when this
                // method returns.
                return FindPhrases(command, cancellationToken);
            }
        }

        /// <summary>
        /// Rescales the Weight column of tableName linearly so its smallest value becomes min and
        /// its largest becomes max.
        /// </summary>
        private void NormaliseWeights(string tableName, double min, double max)
        {
            using (var cmd = _connection.CreateCommand())
            {
                // COUNT(Weight) skips NULLs; a table with no non-null weights is left unchanged.
                cmd.CommandText = "SELECT COUNT(Weight) FROM " + tableName;
                if ((long)cmd.ExecuteScalar() < 1)
                {
                    return;
                }
            }

            double originalMin;

            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandText = "SELECT MIN(Weight) FROM " + tableName;
                originalMin = Convert.ToDouble(cmd.ExecuteScalar());
            }

            double originalMax;

            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandText = "SELECT MAX(Weight) FROM " + tableName;
                originalMax = Convert.ToDouble(cmd.ExecuteScalar());
            }

            // Both ranges are needed for the linear map below.
            var originalRange = originalMax - originalMin;
            var range = max - min;

            // When every weight is equal, all are set to the midpoint, for example 0 for -0.5 to
            // 0.5 and 0.3 for 0.1 to 0.5.
            if (originalRange == 0)
            {
                // Can't normalise using this method.
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET Weight = @CalculatedWeight";
                    cmd.Parameters.AddWithValue("CalculatedWeight", min + range / 2);
                    cmd.ExecuteNonQuery();
                }
                return;
            }

            using (var cmd = _connection.CreateCommand())
            {
                // With weights 2, 4 and 6 mapped to -0.5 to 0.5, the range 4 maps to 1, giving
                // -0.5, 0 and 0.5.
                cmd.CommandText = "UPDATE " + tableName + " SET Weight = ((Weight - @MinOriginal) / @RangeOriginal * @Range) + @Min";

                cmd.Parameters.AddWithValue("MinOriginal", originalMin);
                cmd.Parameters.AddWithValue("RangeOriginal", originalRange);
                cmd.Parameters.AddWithValue("Range", range);
                cmd.Parameters.AddWithValue("Min", min);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Appends one history row; timestamps are stored as ticks, which the history queries
        /// compare against other tick values.
        /// </summary>
        private void RecordPhraseUsage(long phraseId, DateTime timestamp, SpaceTimeMarker location)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = "INSERT INTO PhraseHistory (PhraseId, Latitude, Longitude, Timestamp) VALUES (@PhraseId, @Latitude, @Longitude, @Timestamp)";
                command.Parameters.AddWithValue("PhraseId", phraseId);
                command.Parameters.AddWithValue("Latitude", location.Latitude);
                command.Parameters.AddWithValue("Longitude", location.Longitude);
                command.Parameters.AddWithValue("Timestamp", timestamp.Ticks);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads id, content and usage count into phrases with weight 0; cancellation ends the loop
        /// quietly and returns the rows read so far instead of throwing.
        /// </summary>
        private IEnumerable<Phrase> FindPhrases(SQLiteCommand command, CancellationToken token)
        {
            var phrases = new List<Phrase>();

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read() && !token.IsCancellationRequested)
                {
                    phrases.Add(
                        new Phrase(
                            reader.GetInt32(0),
                            reader.GetString(1),
                            reader.GetInt32(2),
                            0,
                            PopulateDataSymbols));
                }
            }

            return phrases;
        }

        /// <summary>
        /// Substring search on the lowercased phrase text, so "lo th" finds "hello there", ordered
        /// alphabetically by text.
        /// </summary>
        public IEnumerable<Phrase> FindPhrases(string text, CancellationToken token)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = @"SELECT Id, Content, (SELECT COUNT(*) FROM PhraseHistory PH where PH.PhraseId = P.Id) AS UsageCount FROM Phrases P WHERE Text LIKE @Text ORDER BY Text ASC";
                    command.Parameters.AddWithValue("Text", "%" + text.ToLowerInvariant() + "%");
                    return FindPhrases(command, token);
                }
            }
        }

        /// <summary>
        /// Returns every stored phrase with its history count, ordered alphabetically by lowercased
        /// text.
        /// </summary>
        public IEnumerable<Phrase> GetAllPhrases(CancellationToken token)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = "SELECT Id, Content, (SELECT COUNT(*) FROM PhraseHistory PH where PH.PhraseId = P.Id) AS UsageCount FROM Phrases P ORDER BY Text ASC";
                    return FindPhrases(command, token);
                }
            }
        }

        /// <summary>
        /// Deletes from Phrases only; this statement does not touch PhraseWords, PhraseSymbols or
        /// PhraseHistory.
        /// </summary>
        public void DeleteAllPhrases()
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = "DELETE FROM Phrases";
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns true when a row with that id was removed and false when none existed.
        /// </summary>
        public bool DeletePhrase(long phraseId)
        {
            lock (_lockObject)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = "DELETE FROM Phrases WHERE Id = @Id";
                    command.Parameters.AddWithValue("Id", phraseId);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }

        #endregion

        #region Database Migration

        /// <summary>
        /// Reads the highest recorded version and applies DatabaseMigrations steps one version at a
        /// time until it equals RequiredDatabaseVersion.
        /// </summary>
        public void RunMigrations()
        {
            long databaseVersion;

            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandText = "SELECT MAX(Version) FROM __Migrations";
                var result = cmd.ExecuteScalar();
                // An empty __Migrations table gives NULL, treated as version 0, so a new database
                // runs steps 1 through the required version.
                databaseVersion = result == DBNull.Value ? 0 : (long)result;
            }

            // For example, stored version 1 with version 3 required runs step 2 then step 3,
            // recording each one after its queries.
            if (databaseVersion < RequiredDatabaseVersion)
            {
                // Migrate up:
                while (databaseVersion < RequiredDatabaseVersion)
                {
                    // Incrementing first means the step applied is the one for the next version,
                    // never the current one.
                    databaseVersion++;

                    foreach (var query in DatabaseMigrations.Migrations[databaseVersion].Up())
                    {
                        using (var cmd = _connection.CreateCommand())
                        {
                            cmd.CommandText = query;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // The version is recorded only after all of its queries succeed, so a failing
                    // query leaves that version unrecorded.
                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "INSERT INTO __Migrations (Version) VALUES (@Version)";
                        cmd.Parameters.Add(new SQLiteParameter("@Version", databaseVersion));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            else if (databaseVersion > RequiredDatabaseVersion)
            {
                // Migrate down:
                while (databaseVersion > RequiredDatabaseVersion)
                {
                    // Going down runs the current version's Down queries first, for example 5 then
                    // 4 when version 3 is required.
                    foreach (var query in DatabaseMigrations.Migrations[databaseVersion].Down())
                    {
                        using (var cmd = _connection.CreateCommand())
                        {
                            cmd.CommandText = query;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    using (var cmd = _connection.CreateCommand())
                    {
                        cmd.CommandText = "DELETE FROM __Migrations WHERE Version = @Version";
                        cmd.Parameters.Add(new SQLiteParameter("@Version", databaseVersion));
                        cmd.ExecuteNonQuery();
                    }

                    // Decrementing after removing the record stops the loop once the stored
                    // version equals RequiredDatabaseVersion.
                    databaseVersion--;
                }
            }
        }

        #endregion
    }
}
