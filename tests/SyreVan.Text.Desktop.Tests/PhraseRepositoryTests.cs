/*
 * Tests PhraseRepository, a SQLite store of spoken sentences, with a new database file for each
 * test. FindOrCreatePhrases splits text into sentences and records each with a time and a location
 * callback. GetSuggestions ranks stored phrases against the typed text using the word frequencies
 * of a WordFrequencyPredictor, the location, the use count and recency. Other tests cover finding
 * and deleting, pictures kept with a phrase, migrating between schema versions and keeping a
 * corrupt file as a backup. RequiredDatabaseVersion is static, so Dispose sets it back to 3 after
 * every test.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using SwiftKey;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.Phrases;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Text.Desktop.Tests
{
    public class PhraseRepositoryTests : IDisposable
    {
        /// <summary>
        /// Two fixed points used as locations; the tests only need them to be different places.
        /// </summary>
        private static readonly SpaceTimeMarker Home = new SpaceTimeMarker(55.9533, -3.1883);
        private static readonly SpaceTimeMarker School = new SpaceTimeMarker(55.8642, -4.2518);

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "phrases-" + Guid.NewGuid().ToString("N"));
        private readonly string _file;
        /// <summary>
        /// A single base time per test, so the offsets below order the uses exactly.
        /// </summary>
        private readonly DateTime _now = DateTime.UtcNow;

        public PhraseRepositoryTests()
        {
            Directory.CreateDirectory(_folder);
            _file = Path.Combine(_folder, "phrases.db");
        }

        public void Dispose()
        {
            // Undoes any version a migration test set, since the value is process-wide and would
            // otherwise reach later tests.
            PhraseRepository.RequiredDatabaseVersion = 3;
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Each instance is given a minimum of three words, so two-word sentences such as "Hello."
        /// are not stored.
        /// </summary>
        private PhraseRepository Open() => new PhraseRepository(_file) { MinimumWordsInPhrase = 3 };

        private static string[] Suggest(PhraseRepository repository, string typed, SpaceTimeMarker location, WordFrequencyPredictor predictor)
        {
            // Asks for at most 10 suggestions for the typed text and keeps only each phrase's
            // text.
            return repository.GetSuggestions(new TextContext(TextBase.FromString(typed)), location, predictor, 10, CancellationToken.None)
                .Select(p => p.Text).ToArray();
        }

        [Fact]
        public void SpokenSentencesAreLearntSuggestedFoundAndDeleted()
        {
            var predictor = new WordFrequencyPredictor();
            predictor.Learn("I would like a drink. I would like to go. The dog is here.");
            using (var repository = Open())
            {
                // This text holds two sentences, but only the first is long enough to become a
                // phrase.
                repository.FindOrCreatePhrases(TextBase.FromString("I would like a cup of tea. Hello."), _now.AddHours(-2), () => Home);
                repository.FindOrCreatePhrases(TextBase.FromString("I would like to go to the park."), _now.AddHours(-1), () => Home);
                repository.FindOrCreatePhrases(TextBase.FromString("Where is the dog?"), _now.AddMinutes(-5), () => Home);

                // Of the two phrases with "would like", only the one that goes on with "a cu" is
                // suggested.
                Assert.Equal(new[] { "I would like a cup of tea." }, Suggest(repository, "would like a cu", Home, predictor));
                // Sentences of fewer words than the minimum ("Hello.") are not learnt.
                Assert.Equal(new[] { "I would like a cup of tea.", "I would like to go to the park.", "Where is the dog?" },
                    repository.GetAllPhrases(CancellationToken.None).Select(p => p.Text));

                // The search ignores case: LIKE finds both phrases containing "like".
                var found = repository.FindPhrases("LIKE", CancellationToken.None).ToList();
                Assert.Equal(new[] { "I would like a cup of tea.", "I would like to go to the park." }, found.Select(p => p.Text));

                // The first delete returns true; once the id is gone the second returns false.
                Assert.True(repository.DeletePhrase(found[0].Id));
                Assert.False(repository.DeletePhrase(found[0].Id));
                Assert.Equal(new[] { "I would like to go to the park.", "Where is the dog?" },
                    repository.GetAllPhrases(CancellationToken.None).Select(p => p.Text));

                repository.DeleteAllPhrases();
                Assert.Empty(repository.GetAllPhrases(CancellationToken.None));
            }
        }

        [Fact]
        public void ASentenceSaidAgainIsOnePhraseUsedTwiceAndAPartOfTheLastOneUsedOnceIsDropped()
        {
            using (var repository = Open())
            {
                var first = repository.FindOrCreatePhrases(TextBase.FromString("Can I have"), _now.AddMinutes(-3), () => Home).Single();
                var second = repository.FindOrCreatePhrases(TextBase.FromString("Can I have some juice?"), _now.AddMinutes(-2), () => Home).Single();
                // This differs from the second only in case, yet returns the same phrase and
                // raises its use count to 2; the stored text keeps the first spelling.
                var third = repository.FindOrCreatePhrases(TextBase.FromString("can i have some JUICE?"), _now.AddMinutes(-1), () => Home).Single();

                Assert.NotEqual(first, second);
                Assert.Equal(second, third);
                var phrase = repository.GetAllPhrases(CancellationToken.None).Single();
                Assert.Equal("Can I have some juice?", phrase.Text);
                Assert.Equal(2, phrase.UsageCount);
            }
        }

        [Fact]
        public void ASentenceWithAPercentSignIsAPhraseOfItsOwn()
        {
            using (var repository = Open())
            {
                // "percent" spelt out and "%" give two phrases, so the sign is not read as the
                // word when sentences are compared.
                var first = repository.FindOrCreatePhrases(TextBase.FromString("I am 100 percent sure."), _now.AddMinutes(-2), () => Home).Single();
                var second = repository.FindOrCreatePhrases(TextBase.FromString("I am 100% sure."), _now.AddMinutes(-1), () => Home).Single();

                Assert.NotEqual(first, second);
                Assert.Equal(new[] { "I am 100 percent sure.", "I am 100% sure." }, repository.GetAllPhrases(CancellationToken.None).Select(p => p.Text));
            }
        }

        [Fact]
        public void SuggestionsRankRarerWordsFirst()
        {
            var predictor = new WordFrequencyPredictor();
            // "the" six times, "green" three, "horse" once. Below, the horse phrase ranks above
            // the green one, and "the sun is out." is not suggested at all.
            predictor.Learn("the the the the the the green green green horse");
            using (var repository = Open())
            {
                repository.FindOrCreatePhrases(TextBase.FromString("the green grass grows."), _now.AddHours(-1), () => Home);
                repository.FindOrCreatePhrases(TextBase.FromString("I ride a horse."), _now.AddHours(-1), () => Home);
                repository.FindOrCreatePhrases(TextBase.FromString("the sun is out."), _now.AddHours(-1), () => Home);

                // "the" is the likeliest word, so it weighs nothing and a phrase that matches only it is not suggested.
                Assert.Equal(new[] { "I ride a horse.", "the green grass grows." }, Suggest(repository, "the green horse ", Home, predictor));
            }
        }

        [Fact]
        public void SuggestionsRankPhrasesUsedHereAndOftenAndLatelyFirst()
        {
            var predictor = new WordFrequencyPredictor();
            using (var repository = Open())
            {
                repository.FindOrCreatePhrases(TextBase.FromString("my dog is at home."), _now.AddDays(-1), () => Home);
                repository.FindOrCreatePhrases(TextBase.FromString("my dog is at school."), _now.AddDays(-1), () => School);

                // Same text and same time but different places: the phrase used at the current
                // location comes first.
                Assert.Equal(new[] { "my dog is at home.", "my dog is at school." }, Suggest(repository, "dog", Home, predictor));
                Assert.Equal(new[] { "my dog is at school.", "my dog is at home." }, Suggest(repository, "dog", School, predictor));

                // Used more often and more lately at school: that outweighs where it was used.
                repository.FindOrCreatePhrases(TextBase.FromString("my dog is at school."), _now.AddMinutes(-2), () => School);
                repository.FindOrCreatePhrases(TextBase.FromString("my dog is at school."), _now.AddMinutes(-1), () => School);
                // With the default location, place gives no lead. The school phrase, used three
                // times and last a minute ago, comes first.
                Assert.Equal(new[] { "my dog is at school.", "my dog is at home." }, Suggest(repository, "dog", default, predictor));
            }
        }

        [Fact]
        public void WithNothingTypedPhrasesUsedHereComeFirstThenTheLatest()
        {
            var predictor = new WordFrequencyPredictor();
            using (var repository = Open())
            {
                repository.FindOrCreatePhrases(TextBase.FromString("time for my bath."), _now.AddDays(-3), () => Home);
                repository.FindOrCreatePhrases(TextBase.FromString("open your books please."), _now.AddDays(-2), () => School);
                // A callback that returns default records a use with no location.
                repository.FindOrCreatePhrases(TextBase.FromString("where are we going?"), _now.AddDays(-1), () => default);

                // With nothing typed, the Home phrase leads though it is the oldest; the rest
                // follow newest first.
                Assert.Equal(new[] { "time for my bath.", "where are we going?", "open your books please." }, Suggest(repository, "", Home, predictor));
                // A single space counts as nothing typed; with no location, all the phrases come
                // newest first.
                Assert.Equal(new[] { "where are we going?", "open your books please.", "time for my bath." }, Suggest(repository, " ", default, predictor));
            }
        }

        [Fact]
        public void PicturesInAPhraseAreKeptWithIt()
        {
            var text = TextBase.FromString("look at my photo", new DataSymbol(new byte[] { 1, 2, 3 }, @"C:\Pictures\holiday.png"));
            using (var repository = Open())
            {
                repository.FindOrCreatePhrases(text, _now, () => Home);
            }
            using (var repository = Open())
            {
                // A new instance reads the picture from the file, proving that it was stored and
                // not just held in memory.
                var symbol = (DataSymbol)repository.GetAllPhrases(CancellationToken.None).Single().Content.GetChildren<SymbolRun>().Single(r => r.Symbol != null).Symbol;

                Assert.Equal(new byte[] { 1, 2, 3 }, symbol.ImageData);
                // The stored reference keeps the extension but not the original path or name.
                Assert.Equal("0.png", symbol.PictureReference);
            }
        }

        [Fact]
        public void TheDatabaseMigratesDownToAnOlderVersionAndUpAgain()
        {
            using (var repository = Open())
            {
                repository.FindOrCreatePhrases(TextBase.FromString("see you later alligator."), _now, () => Home);
            }
            // A new file is made at version 3, with both the index and the picture table.
            Assert.Equal((3L, true, true), ReadSchema());

            // A lower required version migrates down on open: version 2 drops the picture table
            // but keeps the index and the phrase.
            PhraseRepository.RequiredDatabaseVersion = 2;
            using (var repository = Open())
            {
                Assert.Equal("see you later alligator.", repository.GetAllPhrases(CancellationToken.None).Single().Text);
            }
            Assert.Equal((2L, true, false), ReadSchema());

            PhraseRepository.RequiredDatabaseVersion = 1;
            // Opening alone is enough to migrate; version 1 drops the index too.
            new PhraseRepository(_file).Dispose();
            Assert.Equal((1L, false, false), ReadSchema());

            // Migrating back up recreates the index and the table, and the phrase has survived
            // every step.
            PhraseRepository.RequiredDatabaseVersion = 3;
            using (var repository = Open())
            {
                Assert.Equal("see you later alligator.", repository.GetAllPhrases(CancellationToken.None).Single().Text);
            }
            Assert.Equal((3L, true, true), ReadSchema());
        }

        [Fact]
        public void ACorruptDatabaseIsKeptAsABackupAndANewOneMade()
        {
            // Plain text where the database should be makes the file unreadable as SQLite.
            File.WriteAllText(_file, "this is not a database");

            using (var repository = Open())
            {
                repository.FindOrCreatePhrases(TextBase.FromString("a fresh start here."), _now, () => Home);
                Assert.Single(repository.GetAllPhrases(CancellationToken.None));
            }
            // The corrupt file is kept unchanged as phrases.db.bak, and a new database takes its
            // name.
            Assert.Equal("this is not a database", File.ReadAllText(_file + ".bak"));
        }

        [Fact]
        public void ADatabaseCorruptAgainReplacesTheOlderBackup()
        {
            // An existing backup is overwritten by the newly found corrupt file, and the open
            // still succeeds.
            File.WriteAllText(_file + ".bak", "an older corrupt database");
            File.WriteAllText(_file, "this is not a database");

            Open().Dispose();
            Assert.Equal("this is not a database", File.ReadAllText(_file + ".bak"));
        }

        /// <summary>The schema version, whether the indexes of version 2 and the picture table of version 3 are there.</summary>
        private (long, bool, bool) ReadSchema()
        {
            using (var connection = new SQLiteConnection("Data Source=" + _file))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT MAX(Version) FROM __Migrations";
                    // SQLite returns integer results as 64-bit values, so the cast to long holds.
                    var version = (long)command.ExecuteScalar();
                    // sqlite_master lists tables and indexes by name, so a count of 1 means the
                    // object exists.
                    command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE name = 'PhraseWordsTextIndex'";
                    var indexes = (long)command.ExecuteScalar() == 1;
                    command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE name = 'PhraseSymbols'";
                    var pictures = (long)command.ExecuteScalar() == 1;
                    return (version, indexes, pictures);
                }
            }
        }
    }
}
