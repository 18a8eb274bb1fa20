/*
 * Reads message-bank metadata stored as ID3v2 user-defined text tags in an audio file or archive
 * entry and turns it into a RecordingItem. Both TryParse overloads read the tags and then share
 * GetRecordingItem. That method falls back to a supplied transcription, or to one recovered from
 * the file name, and splits the category tag on the delimiter. The converter reuses these tag
 * names and the delimiter when it writes tags back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO;
using SyreVan.Shared.IO;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Grids.Storage.Grid3.Conversion.BrariNia
{
    public class MessageBankTagging
    {
        /// <summary>
        /// For how these tags values are arranged so they can be stored in ID3v2 tags.
        /// </summary>
        public static char CategoryTagDelimiter = ';';

        public static string Transcription => "Transcription";

        public static string CategoryTag => "Tags";

        public static string Label => "Label";

        /// <summary>
        /// See <see cref="ID3V2.CreateUDTTextFrame"/>.
        /// Used to identify the type of a tag when writing an ID3v2 header.
        /// </summary>
        public static string IDv3UserDefinedTag => "TXXX";

        /// <summary>
        /// No default transcription is passed, so a missing Transcription tag falls back to the
        /// entry name.
        /// </summary>
        public static RecordingItem TryParse(IArchiveEntry entry)
        {
            IReadOnlyDictionary<string, string> tags = ID3TagUtility.ReadUserDefinedTags(entry.Read());

            return GetRecordingItem(entry.Name, defaultTranscription: null, tags);
        }

        public static RecordingItem TryParse(FileData file, string defaultTranscription = null)
        {
            IReadOnlyDictionary<string, string> tags = ID3TagUtility.ReadUserDefinedTags(file.GetStream());

            return GetRecordingItem(file.FileName, defaultTranscription, tags);
        }

        private static RecordingItem GetRecordingItem(string filename, string defaultTranscription, IReadOnlyDictionary<string, string> tags)
        {
            string transcript = GetTag(tags, Transcription);
            if (string.IsNullOrWhiteSpace(transcript))
            {
                // An empty or whitespace tag counts as missing, and a non-null default is used
                // before the file name.
                transcript = defaultTranscription ?? GetTranscriptFromFilename(filename);
            }

            // GetTag turns missing Tags or Label tags into empty strings, so neither the split nor
            // the label sees null; only the file-name part of the path is kept.
            return new RecordingItem(transcript, Path.GetFileName(filename), SplitCategoryTags(GetTag(tags, CategoryTag)), GetTag(tags, Label));
        }

        /// <summary>
        /// Strips the extension and turns brace escapes of one to three digits back into the
        /// character with that code, but only where that character is invalid in file or path
        /// names. For example, "Yes{63}" becomes "Yes?" if '?' (code 63) is in the invalid set,
        /// while "{65}" stays as written.
        /// </summary>
        public static string GetTranscriptFromFilename(string filename)
        {
            filename = Path.GetFileNameWithoutExtension(filename);

            // Problem: 
            // Some characters are missing from the filename (they need to be replaced by an escape sequence)
            //

            Regex regex = new Regex(@"\{[0-9]{1,3}\}");

            var invalidChars = PathService.GetInvalidFileNameChars().Concat(PathService.GetInvalidPathChars());

            int startindex = 0;
            while (true)
            {
                System.Text.RegularExpressions.Match m = regex.Match(filename, startindex);
                if (m.Success)
                {
                    startindex = m.Index;
                    char c = System.Convert.ToChar(int.Parse(m.Value.Trim('{', '}')));
                    if (invalidChars.Contains(c))
                    {
                        // Count 1 from this match's index replaces exactly this match, and the
                        // shorter string is then searched again.
                        filename = regex.Replace(filename, c.ToString(), 1, startindex);
                    }

                    // Moving one past the match start skips an escape that was left in place; the
                    // loop ends when no characters follow.
                    if (filename.Length > startindex + 1)
                    {
                        startindex++;
                        continue;
                    }
                }

                break;
            }

            return filename;
        }

        /// <summary>
        /// Returns an empty string, not null, when the dictionary is null or lacks the tag.
        /// </summary>
        public static string GetTag(IReadOnlyDictionary<string, string> tags, string tagName)
        {
            if (tags == null || !tags.ContainsKey(tagName))
            {
                return string.Empty;
            }

            return tags[tagName];
        }

        private static IEnumerable<string> SplitCategoryTags(string categoryTags)
        {
            // An empty input splits to a single "" that is dropped below, so it yields no
            // categories.
            string[] arr = categoryTags.Split(CategoryTagDelimiter);
            if (!arr.Any())
            {
                return Enumerable.Empty<string>();
            }

            // In BH the category tags are saved as '<tag>;'
            // i.e. NO;YES;YES;
            // PD;HBP;;SYMPTONS OF STROKE;
            // So the last element is ''

            return arr.Take(arr.Length - 1);
        }
    }
}
