/*
 * Tests MessageBankRepository, a SQLite store of recordings with their transcripts, labels and
 * category tags. Each test uses a new database file in its own temporary folder. Recordings are
 * stored, found by text, wildcard or tag, updated, and deleted singly, by zip or all at once;
 * TextRecordingSplitter is also checked on pointed Hebrew. The second constructor argument is a
 * licence callback. The tests show it is not called when no zipped recording is involved, and
 * called once for a search that meets zipped ones.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Text.Desktop.Tests
{
    public class MessageBankRepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so every test gets its own folder and shares
        /// no database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "messagebank-" + Guid.NewGuid().ToString("N"));
        private readonly string _file;
        /// <summary>
        /// Paths of recordings inside bank.zip and bank.zipx; only the names are stored, and no
        /// archive is made on disk.
        /// </summary>
        private readonly string _zipped = Path.Combine("bank.zip", "good morning.mp3");
        private readonly string _encrypted = Path.Combine("bank.zipx", "see you.mp3");

        public MessageBankRepositoryTests()
        {
            Directory.CreateDirectory(_folder);
            _file = Path.Combine(_folder, "messagebank.db");
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the file open, so the pools are cleared before
            // the folder is deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        private static string[] Files(IEnumerable<RecordingItem> items) => items.Select(r => r.Mp3FileName).ToArray();

        [Fact]
        public void RecordingsAreKeptWithTheirTagsFoundAndDeleted()
        {
            // The callback throws if called, so this test also proves that loose recordings never
            // ask for a licence.
            using (var repository = new MessageBankRepository(_file, () => throw new InvalidOperationException("no recording in a zip was found")))
            {
                Assert.True(repository.IsNewDatabase);
                // Four items give only three distinct ids, so the recording with a blank
                // transcript gets no id of its own.
                var ids = repository.CreateOrUpdateRecordings(new[]
                {
                    new RecordingItem("Hello, there!", "hello there.mp3", new[] { "Greetings" }),
                    new RecordingItem("I love you", "love.mp3", new[] { "Family", "Greetings" }, "Love"),
                    new RecordingItem("Goodbye", "bye.mp3"),
                    new RecordingItem("  ", "blank.mp3"),
                }).ToList();

                Assert.Equal(3, ids.Distinct().Count());
                // IsNewDatabase becomes false as soon as recordings are written, not only when the
                // file is reopened.
                Assert.False(repository.IsNewDatabase);
                // The recordings whose transcript, without punctuation, lies in the text.
                Assert.Equal(new[] { "hello there.mp3", "love.mp3" }, Files(repository.FindRecordings("Oh, hello there. I love you so much", CancellationToken.None)));
                // The wildcard search ignores case: LO matches "Hello" and "love" but not
                // "Goodbye".
                Assert.Equal(new[] { "hello there.mp3", "love.mp3" }, Files(repository.FindRecordingsWithWildcard("LO", CancellationToken.None)));
                Assert.Equal(new[] { "hello there.mp3", "love.mp3" }, Files(repository.FindRecordingsByCategory("greetings", CancellationToken.None)));
                // Greetings, which the first recording gives, comes before Family, which only the
                // second gives.
                Assert.Equal(new[] { "Greetings", "Family" }, repository.GetAllCategoryTags(CancellationToken.None));
                var love = repository.GetAllRecordings(CancellationToken.None).Single(r => r.Mp3FileName == "love.mp3");
                Assert.Equal(("I love you", "Love"), (love.Transcript, love.Label));
                Assert.Equal(new[] { "Family", "Greetings" }, love.CategoryTags.OrderBy(t => t));

                // Updating a recording replaces its transcript and tags; a tag no recording has any more goes.
                Assert.Equal(ids[1], repository.CreateOrUpdateRecording(new RecordingItem("I love you too", "love.mp3", new[] { "Greetings" })));
                Assert.Equal(new[] { "Greetings" }, repository.GetAllCategoryTags(CancellationToken.None));
                Assert.Empty(repository.FindRecordings("I love you", CancellationToken.None));

                Assert.True(repository.DeleteRecording("hello there.mp3"));
                // A second delete finds nothing to remove and returns false.
                Assert.False(repository.DeleteRecording("hello there.mp3"));
                // The list comes back as bye.mp3 then love.mp3, not in the order added, and
                // blank.mp3 is absent.
                Assert.Equal(new[] { "bye.mp3", "love.mp3" }, Files(repository.GetAllRecordings(CancellationToken.None)));

                repository.DeleteAllRecordings();
                Assert.Empty(repository.GetAllRecordings(CancellationToken.None));
            }

            // A new instance on the same file with a null callback shows that IsNewDatabase
            // reflects the file, not the instance.
            using (var repository = new MessageBankRepository(_file, null))
            {
                Assert.False(repository.IsNewDatabase);
            }
        }

        [Fact]
        public void DeletingAZipDeletesTheRecordingsInIt()
        {
            using (var repository = new MessageBankRepository(_file, () => new Licence(LicenceStates.Invalid, 0)))
            {
                repository.CreateOrUpdateRecordings(new[] { new RecordingItem("good morning", _zipped), new RecordingItem("morning", "morning.mp3") });

                // Deleting by the zip's name removes every recording whose path lies inside it and
                // leaves the loose file.
                Assert.True(repository.DeleteRecording("bank.zip"));
                Assert.Equal(new[] { "morning.mp3" }, Files(repository.GetAllRecordings(CancellationToken.None)));
            }
        }

        [Fact]
        public void DeletingAZipLeavesTheRecordingsOfAZipNamedAlike()
        {
            using (var repository = new MessageBankRepository(_file, null))
            {
                // The two zip names differ only by '_' and ' '; '_' matches any single character
                // in a SQL LIKE pattern, so a LIKE on the name alone could catch both.
                repository.CreateOrUpdateRecordings(new[] { new RecordingItem("hi", Path.Combine("my_bank.zip", "hi.mp3")), new RecordingItem("hi", Path.Combine("my bank.zip", "hi.mp3")) });

                Assert.True(repository.DeleteRecording("my_bank.zip"));
                Assert.Equal(new[] { Path.Combine("my bank.zip", "hi.mp3") }, Files(repository.GetAllRecordings(CancellationToken.None)));
            }
        }

        [Fact]
        public void ARecordingIsTakenUnlessItsNiqqudContradictsTheText()
        {
            // "todah lo" (thanks to him), recorded with a dagesh in its tav.
            const string recorded = "\u05ea\u05bc\u05d5\u05b9\u05d3\u05b8\u05d4 \u05dc\u05d5\u05b9";
            const string todah = "\u05ea\u05d5\u05b9\u05d3\u05b8\u05d4 ";
            using (var repository = new MessageBankRepository(_file, null))
            {
                repository.CreateOrUpdateRecording(new RecordingItem(recorded, "todah.mp3"));
                // Gives each piece as file:text joined by '|', with an empty file name where no
                // recording matched.
                string Split(string text) => string.Join("|", TextRecordingSplitter.Split(text, repository).Select(i => i.Recording?.Mp3FileName + ":" + i.Text));

                // Written without the dagesh, the text says the same.
                Assert.Equal("todah.mp3:" + todah + "\u05dc\u05d5\u05b9 |:\u05d7\u05d1\u05e8", Split(todah + "\u05dc\u05d5\u05b9 \u05d7\u05d1\u05e8"));
                // "lu" (if only) in place of "lo": its last vowel differs.
                Assert.Equal(":" + todah + "\u05dc\u05d5\u05bc", Split(todah + "\u05dc\u05d5\u05bc"));
            }
        }

        [Fact]
        public void RecordingsInZipsAreNotFoundWithoutTheirLicence()
        {
            // Counts the calls of the licence callback.
            var asked = 0;
            // The licence this computer gives: none.
            using (var repository = new MessageBankRepository(_file, () => { asked++; return new Licence(LicenceStates.Unlicenced, 0); }))
            {
                repository.CreateOrUpdateRecordings(new[]
                {
                    new RecordingItem("good morning", _zipped),
                    new RecordingItem("see you", _encrypted),
                    new RecordingItem("good", "good.mp3"),
                });

                var found = Files(repository.FindRecordings("Good morning, see you", CancellationToken.None));

                // Only the loose good.mp3 is found, though both zipped transcripts are in the
                // text. The licence is asked for once for the whole search, not once per zipped
                // recording.
                Assert.Equal(new[] { "good.mp3" }, found);
                Assert.Equal(1, asked);
                // Listing every recording is not gated.
                Assert.Equal(3, repository.GetAllRecordings(CancellationToken.None).Count);
            }
        }
    }
}
