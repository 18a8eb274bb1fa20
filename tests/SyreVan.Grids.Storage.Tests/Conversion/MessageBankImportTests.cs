/*
 * Tests the import of message-bank zip files into a recordings folder. Each import test builds a
 * zip in memory from named byte arrays, passes it to the converter's Import with a failure
 * counter, and then reads back the ID3 tags written onto each copied recording. The constructor
 * registers a service provider and a sound import service on the global service container. One
 * test calls CreateTags directly to check how the tags of a recording already in the bank merge
 * with new ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO.Memory;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Tests.Conversion
{
    public class MessageBankImportTests
    {
        public MessageBankImportTests()
        {
            // xUnit creates a new instance for each test, so these registrations run again before
            // every test, on the same global container.
            ServiceContainer.GlobalInstance.AddService<IServiceProvider>(ServiceContainer.GlobalInstance);
            ServiceContainer.GlobalInstance.AddService<ISoundImportService>(new SoundImportService());
        }

        /// <summary>Three frames of silent MPEG-1 layer III audio (128 kbit/s, 44.1 kHz), with no tags.</summary>
        private static byte[] Mp3()
        {
            // 144 × 128000 / 44100 is about 417.96, which rounds down to a 417-byte frame with no
            // padding; the header takes three bytes and the zeros after it form the payload.
            var frame = new byte[417];
            frame[0] = 0xFF;
            frame[1] = 0xFB;
            frame[2] = 0x90;
            // The three frames come to 1251 bytes.
            return frame.Concat(frame).Concat(frame).ToArray();
        }

        /// <summary>
        /// The archive is opened with leaveOpen set, so disposing it writes the zip's directory and
        /// still leaves the stream open for ToArray.
        /// </summary>
        private static byte[] Zip(params (string Name, byte[] Data)[] entries)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (var entry in entries)
                {
                    // Each entry stream is disposed before the next entry is created, because
                    // ZipArchive in Create mode allows only one entry to be open at a time.
                    using var output = zip.CreateEntry(entry.Name).Open();
                    output.Write(entry.Data);
                }
            }
            return stream.ToArray();
        }

        [Fact]
        public void AMessageBankZipImportsItsRecordingsWithTheirTranscriptsInTags()
        {
            // The mapping row is transcript, recording name, then wave name. It is written as
            // UTF-16 with no byte order mark, while Import is given UTF-8, and the test still
            // expects the transcript to come through.
            var mapping = Encoding.Unicode.GetBytes("\"Good morning\", \"morning.mp3\", \"morning.wav\"\r\n");
            var zip = FileData.FromBytes("bank.zip", Zip(("mapping.csv", mapping), ("morning.mp3", Mp3()), ("See you later.mp3", Mp3())));
            using var recordings = new MemoryArchiveFolder("recordings");
            int failed = 0;

            // The dictionary of recordings already in the bank is empty here, so every recording
            // is new; failed counts recordings that could not be imported.
            var added = MessageBankToGrid3Converter.Import(new[] { zip }, recordings, new Dictionary<string, SyreVan.Text.MessageBanking.RecordingItem>(), Encoding.UTF8, ref failed);

            Assert.Equal(0, failed);
            // Ordinal ordering puts "S" (0x53) before "m" (0x6D).
            Assert.Equal(new[] { "See you later.mp3", "morning.mp3" }, added.OrderBy(n => n, StringComparer.Ordinal));
            var morning = MessageBankTagging.TryParse(recordings.GetEntry("morning.mp3"));
            Assert.Equal("Good morning", morning.Transcript);
            // A recording that has no categories of its own gets one blank category.
            Assert.Equal(new[] { string.Empty }, morning.CategoryTags);
            var later = MessageBankTagging.TryParse(recordings.GetEntry("See you later.mp3"));
            // The recording has no mapping row, so its transcript comes from the file name without
            // the ".mp3" extension.
            Assert.Equal("See you later", later.Transcript);
            // This reads the raw user-defined tag from the file bytes, so it shows the transcript
            // is stored in the recording itself.
            Assert.Equal("See you later", ID3TagUtility.ReadUserDefinedTags(recordings.GetEntry("See you later.mp3").Read())[MessageBankTagging.Transcription]);
        }

        [Fact]
        public void ARecordingAlreadyInTheBankKeepsItsLabelAndCategoriesAndANewOneGetsTheBlankCategory()
        {
            var existing = new SyreVan.Text.MessageBanking.RecordingItem("Hi", "hi.mp3", new[] { "Family", "Greetings" }, "Wave");

            // The existing entry supplies the label "Wave". The categories list the new
            // "Greetings" first and then the existing "Family", which is not already in that list,
            // with each one followed by a semicolon.
            var again = MessageBankToGrid3Converter.CreateTags("Hi", null, new[] { "Greetings" }, defaultCategory: true, existing);
            var added = MessageBankToGrid3Converter.CreateTags("Hi", null, null, defaultCategory: true);

            Assert.Equal(new[] { "Transcription=Hi", "Label=Wave", "Tags=Greetings;Family;" }, again[MessageBankTagging.IDv3UserDefinedTag]);
            // With no existing entry, no label tag is written, and the default category is blank,
            // giving "Tags=;".
            Assert.Equal(new[] { "Transcription=Hi", "Tags=;" }, added[MessageBankTagging.IDv3UserDefinedTag]);
        }

        [Fact]
        public void AMessageListedWithoutTagsOrTranscriptionIsImportedWithTheRest()
        {
            // The JSON manifest lists hello.mp3 with only a label, and bye.mp3 is not listed at
            // all.
            var json = Encoding.UTF8.GetBytes("{\"RecordedMessages\":[{\"FileName\":\"hello.mp3\",\"Label\":\"Wave\"}]}");
            var zip = FileData.FromBytes("bank.zip", Zip(("MessageBank.json", json), ("hello.mp3", Mp3()), ("bye.mp3", Mp3())));
            using var recordings = new MemoryArchiveFolder("recordings");
            int failed = 0;

            // This time a null dictionary of existing recordings is passed.
            var added = MessageBankToGrid3Converter.Import(new[] { zip }, recordings, null, Encoding.UTF8, ref failed);

            Assert.Equal(new[] { "bye.mp3", "hello.mp3" }, added.OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("Wave", MessageBankTagging.TryParse(recordings.GetEntry("hello.mp3")).Label);
        }
    }
}
