/*
 * Imports audio recordings into a recordings archive folder, converting each one to MP3 with
 * message-bank metadata written as ID3v2 user-defined text tags. Import walks the inputs: zip
 * files expand lazily through ImportZipFile, and other files go through the single-file Import. It
 * then writes each non-empty result once per file name and counts the rest as failures. CreateTags
 * builds the tags by merging what was read from the audio, from mapping.csv or from
 * MessageBank.json with an already known recording matched by file name without extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Newtonsoft.Json;

using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Grids.Storage.Grid3.Conversion.BrariNia
{
    public static class MessageBankToGrid3Converter
    {
        /// <summary>
        /// Returns the names written, in order; countFailed is only ever increased, so a running
        /// total survives repeated calls.
        /// </summary>
        public static List<string> Import(
            IEnumerable<FileData> files,
            IArchiveFolder recordingsFolder,
            Dictionary<string, RecordingItem> existingMessages,
            Encoding zipEncoding,
            ref int countFailed
        )
        {
            var addedFiles = new List<string>();

            // One service instance is shared by every file and zip entry in this call.
            ISoundImportService service = ServiceProvider.CreateService<ISoundImportService>();

            foreach (FileData file in files)
            {
                // The test ignores case, so ".ZIP" is unpacked too; ImportZipFile is an iterator,
                // so the zip opens when the loop below starts and closes when it ends.
                IEnumerable<FileData> converted = string.Equals(file.FileExtension, ".zip", StringComparison.OrdinalIgnoreCase) ?
                    ImportZipFile(file, service, existingMessages, zipEncoding) :
                    new[] { Import(service, file, existingMessages) };

                foreach (FileData fileData in converted)
                {
                    // A null result or empty MP3 data is counted as failed by the else branch.
                    if (fileData != null && fileData.Data.Length > 0)
                    {
                        // A later output with an already written name is skipped without counting
                        // as a failure, so the first one wins.
                        if (!addedFiles.Contains(fileData.FileName))
                        {
                            using (var stream = fileData.GetStream())
                            {
                                try
                                {
                                    recordingsFolder.WriteEntry(stream, fileData.FileName);
                                    addedFiles.Add(fileData.FileName);
                                }
                                catch(IOException exception)
                                {
                                    Logger.Instance.WarnFormat("Failed to import recording '{0}': {1}", fileData.FileName, exception);
                                    countFailed++;
                                }
                            }
                        }
                    }
                    else if (fileData == null || fileData.Data.Length == 0)
                    {
                        countFailed++;
                    }
                }
            }

            return addedFiles;
        }

        /// <summary>
        /// Converts to MP3 first so tags can be read from the converted data, then calls GetMp3
        /// again with the merged tags.
        /// </summary>
        private static FileData Import(ISoundImportService soundImportService, FileData file, Dictionary<string, RecordingItem> existingMessages)
        {
            FileData mp3 = soundImportService.GetMp3(file);
            RecordingItem existing = null;
            // Existing recordings are keyed by name without extension, so "hello.wav" matches
            // "hello"; a null dictionary leaves existing null.
            existingMessages?.TryGetValue(Path.GetFileNameWithoutExtension(file.FileName), out existing);

            RecordingItem item = MessageBankTagging.TryParse(mp3);

            // defaultCategory is true, so a new recording with no categories still gets one blank
            // category.
            return soundImportService.GetMp3(mp3, CreateTags(item.Transcript, item.Label, item.CategoryTags, defaultCategory: true, existing));
        }

        /// <summary>
        /// We are joining the existing tags with the newly found ones.
        /// We use only the existing transcript (this appears to be the consensus and 
        /// differs slightly to the SU method of reading the label, for SU they read 
        /// the filename which is unreliable
        /// </summary>
        /// <param name="transcription"></param>
        /// <param name="label"></param>
        /// <param name="categoryTags"></param>
        /// <param name="defaultCategory"></param>
        /// <param name="existing"></param>
        /// <returns></returns>
        public static Dictionary<string, List<string>> CreateTags(string transcription, string label = null, IEnumerable<string> categoryTags = null, bool defaultCategory = false, RecordingItem existing = null)
        {
            if (categoryTags == null)
            {
                categoryTags = Enumerable.Empty<string>();
            }

            // A known recording supplies the label when none was given, and its categories are
            // appended after the new ones; Distinct later drops repeats.
            if (existing != null)
            {
                if (string.IsNullOrEmpty(label))
                {
                    label = existing.Label;
                }

                categoryTags = categoryTags.Concat(existing.CategoryTags);
            }
            else if (defaultCategory && !categoryTags.Any())
            {
                // If a new item is just being inserted, always add a blank (default tag)
                // If it only has category tags then treat it as though it were a none new item as far as SU/BH is concerned.
                categoryTags = categoryTags.Concat(new[] { string.Empty });
            }

            // All values go under the one TXXX key as "name=value" strings: transcription "Hi" and
            // label "Greet" give TXXX -> ["Transcription=Hi", "Label=Greet"].
            var id3TagsDict = new Dictionary<string, List<string>>();

            if (!string.IsNullOrEmpty(transcription))
            {
                string tagDescription = MessageBankTagging.Transcription + "=" + transcription;
                AddTag(id3TagsDict, tagDescription, MessageBankTagging.IDv3UserDefinedTag);
            }
            if (!string.IsNullOrEmpty(label))
            {
                string tagDescription = MessageBankTagging.Label + "=" + label;  // Should only be one thing at this point.
                AddTag(id3TagsDict, tagDescription, MessageBankTagging.IDv3UserDefinedTag);
            }

            StringBuilder sb = new StringBuilder();
            // A trailing delimiter goes after each name, as the reader expects. The blank default
            // category gives ";", so "Tags=;" is still written and reads back as one blank
            // category; no categories at all writes no Tags value.
            foreach (string cat in categoryTags.Distinct())
            {
                sb.Append(cat);
                sb.Append(MessageBankTagging.CategoryTagDelimiter);
            }

            string categoryTagDescription = sb.ToString();
            if (!string.IsNullOrEmpty(categoryTagDescription))
            {
                string tagDescription = MessageBankTagging.CategoryTag + "=" + categoryTagDescription;
                AddTag(id3TagsDict, tagDescription, MessageBankTagging.IDv3UserDefinedTag);
            }

            return id3TagsDict;
        }

        /// <summary>
        /// Opens the zip from its bytes in memory using the given name encoding and loads optional
        /// metadata. It then yields one tagged MP3 for each entry whose extension the service lists
        /// as audio.
        /// </summary>
        private static IEnumerable<FileData> ImportZipFile(FileData importFile, ISoundImportService soundImportService, Dictionary<string, RecordingItem> existingMessages, Encoding zipEncoding)
        {
            using (var archive = new CompressedArchiveFolder(importFile.FileName, new MemoryStream(importFile.Data), ArchiveMode.Read, false, null, zipEncoding))
            {
                MessageBankJson tags = null;

                // mapping.csv is read with Encoding.Unicode. Each line has its outer quotes
                // trimmed and is split on quote-comma-space-quote, and only three-field lines are
                // used. The line "Hi", "a.wav", "b.wav" gives two messages with text Hi and one
                // blank category each.
                IArchiveEntry mp = archive.GetEntry("mapping.csv");
                if (mp != null)
                {
                    using (StreamReader reader = new StreamReader(mp.Read(), Encoding.Unicode))
                    {
                        tags = new MessageBankJson();
                        tags.RecordedMessages = new List<RecordedMessage>();

                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine().Trim('"');
                            var items = line.Split(new[] { "\", \"" }, StringSplitOptions.None);
                            if (items.Length == 3)
                            {
                                foreach (string file in items.Skip(1))
                                {
                                    tags.RecordedMessages.Add(new RecordedMessage()
                                    {
                                        Transcription = new Transcription() { Text = items[0] },
                                        Tags = new[] { new Tag() { Name = string.Empty } },
                                        FileName = file
                                    });
                                }
                            }
                        }
                    }
                }

                // When MessageBank.json also exists, it replaces whatever mapping.csv produced
                // rather than merging with it.
                mp = archive.GetEntry("MessageBank.json");
                if (mp != null)
                {
                    using (Stream stream = mp.Read())
                    {
                        tags = JsonConvert.DeserializeObject<MessageBankJson>(new StreamReader(stream).ReadToEnd());
                    }
                }

                // Extensions from every format the service lists form one case-insensitive set;
                // entries whose extension is not in it are ignored.
                HashSet<string> extensions = new HashSet<string>(soundImportService.AudioFileExtensions.SelectMany(e => e.Extensions), StringComparer.OrdinalIgnoreCase);

                IEnumerable<IArchiveEntry> wavEntries = archive.GetEntries().Where(e => extensions.Contains(Path.GetExtension(e.Name)));

                foreach (IArchiveEntry wavEntry in wavEntries)
                {
                    FileData file;
                    // The entry is copied into memory and its stream is closed before the yield.
                    using (Stream stream = wavEntry.Read())
                    {
                        file = FileData.FromStream(wavEntry.Name, stream);
                    }

                    RecordingItem existing = null;
                    existingMessages?.TryGetValue(Path.GetFileNameWithoutExtension(wavEntry.Name), out existing);
                    // Metadata matching uses the exact entry name. A match is used with
                    // defaultCategory false; without one, tags are read from the audio entry
                    // itself.
                    var existingMessage = tags?.RecordedMessages?.FirstOrDefault(m => m.FileName == wavEntry.Name);
                    Dictionary<string, List<string>> bhTags = null;
                    if (existingMessage == null)
                    {
                        RecordingItem item = MessageBankTagging.TryParse(wavEntry);
                        bhTags = CreateTags(item.Transcript, item.Label, item.CategoryTags, defaultCategory: true, existing);
                    }
                    else
                    {
                        bhTags = CreateTags(
                            existingMessage.Transcription?.Text,
                            existingMessage.Label,
                            existingMessage.Tags?.Select(x => x.Name),
                            defaultCategory: false,
                            existing
                            );
                    }

                    // Each MP3 is produced only when the caller asks for the next item, so
                    // conversion runs inside the caller's loop.
                    yield return soundImportService.GetMp3(file, bhTags);
                }
            }
        }

        /// <summary>
        /// Appends to the list under the frame key, creating that list on first use, so one frame
        /// identifier can hold several values.
        /// </summary>
        private static void AddTag(IDictionary<string, List<string>> id3TagsDict, string tagDescriptionValue, string iD3tag)
        {
            if (!id3TagsDict.ContainsKey(iD3tag))
            {
                id3TagsDict.Add(iD3tag, new List<string>(new[] { tagDescriptionValue }));
            }
            else
            {
                id3TagsDict[iD3tag].Add(tagDescriptionValue);
            }
        }
    }
}
