/*
 * Tests TextRecordingSplitter, which cuts text into pieces spoken from recordings in an
 * IMessageBankRepository and pieces left for synthesis. A small in-test repository supplies the
 * candidate recordings. Describe flattens the result into file:text pairs, with synth: for
 * unrecorded pieces, so each expectation is one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 6: text to be spoken is split into parts with a recording of their own and parts to synthesise.</summary>
    public class MessageBankTests
    {
        /// <summary>The recordings the splitter is given; the SQLite repository (SyreVan.Text.Desktop) finds them the same way.</summary>
        private class Recordings : IMessageBankRepository
        {
            private readonly List<RecordingItem> _items;

            public Recordings(params RecordingItem[] items)
            {
                _items = items.ToList();
            }

            public List<RecordingItem> FindRecordings(string transcript, CancellationToken token)
            {
                // Candidates are plain lower-case substrings of the transcript with punctuation
                // removed, so "an" is returned for "Banana". Rejecting partial words is up to the
                // splitter.
                var text = RecordingItem.RemovePunctuation(transcript).ToLower();
                return _items.Where(r => text.Contains(r.TranscriptNoPunctuation.ToLower())).ToList();
            }

            public string FileName => null;
            public bool IsNewDatabase => false;
            /// <summary>
            /// Any call to a member the splitter should not use throws and fails the test.
            /// </summary>
            public long CreateOrUpdateRecording(RecordingItem item) => throw new NotSupportedException();
            public IEnumerable<long> CreateOrUpdateRecordings(IEnumerable<RecordingItem> items) => throw new NotSupportedException();
            public List<RecordingItem> FindRecordingsByCategory(string category, CancellationToken token) => throw new NotSupportedException();
            public List<RecordingItem> FindRecordingsWithWildcard(string text, CancellationToken token) => throw new NotSupportedException();
            public List<RecordingItem> GetAllRecordings(CancellationToken token) => throw new NotSupportedException();
            public List<string> GetAllCategoryTags(CancellationToken token) => throw new NotSupportedException();
            public void DeleteAllRecordings() => throw new NotSupportedException();
            public bool DeleteRecording(string mp3Filename) => throw new NotSupportedException();
            public void Dispose() { }
        }

        private static string Describe(IEnumerable<TextRecordingItem> items)
        {
            return string.Join("|", items.Select(i => i.Recording == null ? "synth:" + i.Text : i.Recording.Mp3FileName + ":" + i.Text));
        }

        [Fact]
        public void RecordedPhrasesAreTakenAndTheRestIsSynthesised()
        {
            var repository = new Recordings(new RecordingItem("good morning", "gm.mp3"), new RecordingItem("how are you?", "hay.mp3"));

            var items = TextRecordingSplitter.Split("Good morning Sam, how are you today?", repository);

            // Pieces keep their original case and the space after them. "how are you?" matches
            // without its question mark, while "today?" keeps its own.
            Assert.Equal("gm.mp3:Good morning |synth:Sam, |hay.mp3:how are you |synth:today?", Describe(items));
        }

        [Fact]
        public void TheLongestRecordingWinsAndOnlyWholeWordsMatch()
        {
            var repository = new Recordings(new RecordingItem("thank you", "ty.mp3"), new RecordingItem("thank you very much", "tyvm.mp3"), new RecordingItem("an", "an.mp3"));

            // Both "thank you" and "thank you very much" match here, and the whole sentence goes
            // to the longer one.
            Assert.Equal("tyvm.mp3:Thank you very much", Describe(TextRecordingSplitter.Split("Thank you very much", repository)));
            Assert.Equal("synth:Banana", Describe(TextRecordingSplitter.Split("Banana", repository)));
            // With no repository, the whole text is synthesised.
            Assert.Equal("synth:Hello", Describe(TextRecordingSplitter.Split("Hello", null)));
        }
    }
}
